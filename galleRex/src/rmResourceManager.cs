/*
 * Caches prefabs, textures and audio clips by object name, and falls back to Resources.Load under
 * an optional base path plus a per-kind folder when a name is not cached. One shared instance
 * exists between the static Create and Destroy calls; Get returns null before Create. Instantiate
 * is the main path: it copies a cached prefab, or loads and caches the prefab on first use, then
 * strips the clone suffix and hands the copy to rmObj.AddChildToRoot. Loads through Resources are
 * cached for prefabs only; textures and audio enter the cache only through CacheTexture,
 * CacheAudio or the Register methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class rmResourceManager
{
	private static rmResourceManager m_instance = null;
	private string m_basePath = null;
	
	private Dictionary<string, GameObject> m_prefabs = new Dictionary<string,GameObject>();
	private Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();
	private Dictionary<string, AudioClip> m_audio = new Dictionary<string, AudioClip>();
	
	private string m_prefabPath = "Prefabs/";
	private string m_audioPath = "Sounds/";
	private string m_texturePath = "Textures/";
	
	public rmResourceManager()
	{
	}
		
	public static rmResourceManager Get()
	{
		return m_instance;	
	}	
	
	/// <summary>
	/// Linear scan over cached textures comparing Unity instance ids; a texture that was loaded but
	/// never cached is not found.
	/// </summary>
	public Texture2D GetTextureFromId(int id)
	{
		foreach(KeyValuePair<string, Texture2D>kvp in m_textures)
		{
			if (kvp.Value.GetInstanceID() == id)
				return kvp.Value;
		}

		return null;
	}

	/// <summary>
	/// A null base path, the state before Startup, leaves paths relative to the Resources root;
	/// with base "Level1/", "Prefabs/Tree" becomes "Level1/Prefabs/Tree".
	/// </summary>
	private string GetFullPath(string path)
	{
		if (m_basePath == null)
			return path;
		
		return m_basePath + path;
	}
	
	//
	// Remove the cached version. if its stuck around in the scene too bad.
	//
	public void UnCachePrefab(string name, bool destroyMe)
	{
		if (null == name)
			return;
			
		if ( m_prefabs.ContainsKey ( name ) )
		{
			GameObject obj = m_prefabs[name];
			m_prefabs.Remove( name ); 
			// Destroys the cached template itself, not any copies already in the scene.
			if ( destroyMe )
			{
				GameObject.Destroy(obj);
			}
		}
		
	}
	
	public void CachePrefab(GameObject obj)
	{
		// Keyed by name; a later object with the same name is ignored, so the first registration
		// wins.
		if (null != obj && ! m_prefabs.ContainsKey ( obj.name ))
			m_prefabs.Add( obj.name, obj );
	}
	
	public void RegisterPrefabs(GameObject[] prefabs)
	{
		if (prefabs != null)
		{
			foreach(GameObject obj in prefabs)
			{
				if (null != obj)
					CachePrefab(obj);
			}
		}	
	}
	
	public void CacheTexture(Texture2D obj)
	{
		if (null != obj && ! m_textures.ContainsKey ( obj.name ))
			m_textures.Add( obj.name, obj );
	}
	
	public void RegisterTextures(Texture2D[] textures)
	{
		if (textures != null)
		{
			foreach(Texture2D obj in textures)
			{
				if (null != obj)
					CacheTexture(obj);
			}
		}	
	}
	
	public void CacheAudio(AudioClip obj)
	{
		if (null != obj && ! m_audio.ContainsKey ( obj.name ))
			m_audio.Add( obj.name, obj );
	}
	
	public void RegisterAudio(AudioClip[] clips)
	{
		if (clips != null)
		{
			foreach(AudioClip obj in clips)
			{
				if (null != obj)
					CacheAudio(obj);
			}
		}	
	}
	
	public void ClearCache()
	{
		m_prefabs.Clear();
		m_textures.Clear();
		m_audio.Clear();
		
		m_prefabs = new Dictionary<string, GameObject>();
		m_textures = new Dictionary<string, Texture2D>();
		m_audio = new Dictionary<string, AudioClip>();
	}
	
	public GameObject Instantiate(string strObjName, Vector3 startPos)
	{
		GameObject obj = Instantiate(strObjName);
		if ( null != obj)
			obj.transform.position = startPos;
		
		return obj;
	}
	
	public GameObject Instantiate(string strObjName)
	{
		GameObject pResult = null;
		if (!string.IsNullOrEmpty(strObjName))
		{
			if (m_prefabs.ContainsKey(strObjName))
				pResult = (GameObject)GameObject.Instantiate(m_prefabs[strObjName]);
			
			if (null == pResult)
			{
				UnityEngine.Object pObj = Resources.Load(GetFullPath(m_prefabPath + strObjName));
				if (null != pObj)
				{
					// The loaded prefab itself is cached as the template, so only the returned copy
					// exists in the scene.
					GameObject prefab = (GameObject)pObj;
					if (null != prefab)
					{
						CachePrefab(prefab);
						pResult = (GameObject)GameObject.Instantiate(prefab);
					}
				}
			}

			if ( null != pResult )
			{
				// strip out the unity clone junk which screws with the name matching
				pResult.name = pResult.name.Replace("(Clone)", "");
				rmObj.AddChildToRoot(pResult);
			}
		
		}

		return pResult;
	}
	
	private void LoadPrefabs()
	{
	}

	public Texture2D LoadTexture(string textureName)
	{
		Texture2D pObj = null;
		
		if (m_textures.ContainsKey(textureName))
			pObj = m_textures[textureName];
		
		if (null == pObj)
		{
			// The loaded texture is returned without being added to the cache, so each uncached
			// name goes to Resources.Load again.
			pObj = (Texture2D)Resources.Load(GetFullPath(m_texturePath + textureName), typeof(Texture2D));
		}
				
		return pObj;
	}
	
	public AudioClip LoadAudio(string audioName)
	{
		AudioClip pObj = null;
		
		if ( m_audio.ContainsKey ( audioName ) )
		{
			pObj = m_audio [ audioName ];
		}
		
		if (null == pObj)
		{
			// As with textures, a load here is not cached; the as cast yields null rather than
			// throwing.
			pObj = (Resources.Load(GetFullPath( m_audioPath + audioName), typeof(AudioClip)) as AudioClip);
		}
		
		return pObj;
	}
	
	public byte[] LoadByteData(string filename, bool cacheIt = false)
	{
		// data files can not be a prefab because prefabs do not contain text assets
		String path = GetFullPath(filename);
		TextAsset obj = (TextAsset)Resources.Load(path);
		
		if ( null != obj )
		{
			return obj.bytes;
		}
		
		return null;
	}
	
	public TextAsset LoadTextAsset(string filename, bool cacheIt = false)
	{
		// data files can not be a prefab because prefabs do not contain text assets
		String path = GetFullPath(filename);
		TextAsset obj = (TextAsset)Resources.Load(path, typeof(TextAsset));
		
		if ( null != obj )
		{
			return obj;
		}
		
		return null;
	}
	
	/// <summary>
	/// Writes relative to the working directory and ignores the base path: "Levels/A" becomes
	/// .\Assets\Resources\Levels/A.bytes. Any exception is swallowed and reported only as a false
	/// return.
	/// </summary>
	public bool SaveByteData(string filename, byte[] pData)
	{
		// data files can not be a prefab because prefabs do not contain text assets
		// eg assets\resources  .\\Assets\\Resources\\LEVELS//" + levelName + "\\LEVEL_" + levelName + ".bytes";
		string path = ".\\Assets\\Resources\\" + filename + ".bytes";
		bool bResult = false;
		try
		{
			FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
			BinaryWriter outs = new  BinaryWriter(file);
			outs.Write(pData);
			outs.Close();
			file.Close();
			bResult = true;
	
		}
		catch (Exception)
		{
			
		}	
		
		return bResult;
	}
	
	public void UnloadPrefabs()
	{
		ClearCache();
	}

	public void Startup(string strBasePath)
	{
		m_basePath = strBasePath;
		LoadPrefabs();
	}
	
	public void Shutdown()
	{
		UnloadPrefabs();
	}
	
	//
	// Static interface for instantiation
	//
	public static void Create()
	{
		if (null == m_instance)
			m_instance = new rmResourceManager();
	}
	
	public static void Destroy()
	{
		// Only drops the reference; the caches are not emptied here, so Shutdown clears them
		// beforehand.
		if (null != m_instance)
			m_instance = null;	
	}
}
