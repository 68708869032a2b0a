/// <summary>
/// A base packet handler whose ProcessPacket reports every packet as unhandled unless a subclass
/// overrides it.
/// </summary>
public class rmNetMessageHandler
 {
	 public rmNetMessageHandler()
	 {
	 
	 }
	 
     public virtual bool ProcessPacket( rmNetPacket pkt )
     {
	     return false;
     }
 }
