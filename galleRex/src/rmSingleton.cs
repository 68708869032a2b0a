/// <summary>
/// Holds one shared instance of T in a static field, separate for each T: Create builds it only
/// while none exists, Get returns it, or the default before Create and after Destroy, and Restart
/// calls Shutdown then Startup. The active flag belongs to each instance and is set by Startup or
/// SetActive.
/// </summary>
public class rmSingleton<T> where T: new()
{
    static        T m_instance = default(T);
    private       bool m_active = false;        
    
    //////////////////////
    public void SetActive( bool val )
    {
        m_active = val;
    }

    public bool IsActive()
    {
        return m_active;
    }

    public virtual void Startup() 
    { 
        m_active = true;
    }

    public virtual void Shutdown() {}

    public static T Get()
    {
        return m_instance;
    }

    public virtual void Restart() 
    { 
        Shutdown();
        Startup();  
    }

    public static void Create()
    {
         if (null == m_instance)
            m_instance = new T();                    
    }

    public static void Destroy()
    {
         if (null != m_instance)                         
         {   
             m_instance = default(T);            
         }
    }
};
