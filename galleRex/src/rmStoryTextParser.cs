/*
 * Passes each line through unchanged; subclasses override Processline to transform story text.
 */
using System.Xml.Serialization;

public class rmStoryTextParser 
{
	public rmStoryTextParser ()
	{
	}
	
	public virtual string Processline(string inLine)
	{
		return inLine;
	}
}
