using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityCustom
{
#region classes
	/// <summary>
	/// Manager for assetBundles 
	/// Each AssetBundle has to whether load at start or on demand
	/// </summary>
	public class AssetBundlesManager : Singleton<AssetBundlesManager>
	{
		#region members
		/// <summary>
		/// Must begin with "Assets/StreamingAssets/", because Init strips exactly that prefix to
		/// build the in-package path.
		/// </summary>
		[SerializeField]
		private string								m_assetBundlesPath = "Assets/StreamingAssets/";
		[SerializeField]
		private string								m_androidSubdirectory = "Android/";
		[SerializeField]
		private AssetBundleInfo[]					m_assetBundles;
		
		/// <summary>
		/// Quick references for each assetBundle subscripted to their unique name
		/// </summary>
		private Dictionary< String, int >			m_assetBundleNamesToIdx;
		
		/// <summary>
		/// True if Init() function has been called
		/// </summary>
		private bool								m_isInitialized;
		
		private String								m_bundlesPath;
		
		private bool								m_areBundlesLoaded; 
		#endregion members
		#region struct
		[Serializable]
		public class AssetBundleInfo
		{ 
			public String							assetBundleName;
			[NonSerialized]
			public AssetBundle						loadedAssetBundle;
			[NonSerialized]
			public bool								isLoading;
			public String							lastHash;
			public bool								loadAtStart = true;
			
			public AssetBundleInfo( String assetBundleName, String hash )
			{
				this.assetBundleName = assetBundleName;
				this.lastHash = hash;
				this.loadAtStart = true;
			}
			
			/// <summary>
			/// Only sets the loading flag. Real loading goes through the manager's coroutine.
			/// </summary>
			public void LoadAssetBundle()
			{
				if( isLoading == false ) 
				{ 
					isLoading = true; 
				} 
				else { return ; }
			}
		}
		#endregion struct
		#region functions
		private void OnDestroy()
		{
			if( m_assetBundles != null )
			{ 
				for( int i = m_assetBundles.Length - 1; i > -1; --i )
				{
					// free assetbundle
					if(m_assetBundles[i].loadedAssetBundle != null)
					{
						// Unload(true) also destroys assets already loaded from the bundle.
						m_assetBundles[i].loadedAssetBundle.Unload( true );
					}
					
					m_assetBundles[i] = null;
				}
				m_assetBundles = null; 
				
			}
			if( m_assetBundleNamesToIdx != null ) 
			{
				m_assetBundleNamesToIdx.Clear();
				m_assetBundleNamesToIdx = null;
			}
		}
		
		/// <summary>
		/// IEnumerator for start because asset bundles might need to be loaded in MainThread
		/// </summary>
		public IEnumerator Init() 
		{
			// The flag is set before loading finishes, so a second call during loading returns
			// immediately, before the start bundles are ready.
			if( m_isInitialized ) { yield break; }
			
			if( Singleton<AssetBundlesManager>.s_instance == null ) 
			{ Singleton<AssetBundlesManager>.s_instance = this; }
			
			// The Android subdirectory is appended on every platform. For example,
			// "Assets/StreamingAssets/Bundles/" plus "Android/" gives "Bundles/Android/".
			m_bundlesPath = m_assetBundlesPath.Remove( 0, "Assets/StreamingAssets/".Length ) + m_androidSubdirectory; // !!! without android malus, used for every plateform !!!
			
			m_isInitialized = true;
			
			m_assetBundleNamesToIdx = new Dictionary< String, int >();
			
			for( int i = m_assetBundles.Length - 1; i > - 1; --i )
			{
				// A duplicate bundle name throws here.
				m_assetBundleNamesToIdx.Add( m_assetBundles[ i ].assetBundleName, i );
				
				// Start bundles load one after another. Each waits for the previous one.
				if( m_assetBundles[ i ].loadAtStart ) { yield return StartCoroutine( LoadAssetBundle( i ) ); }
			}
			
			m_areBundlesLoaded = true;
		}
		
		public void LoadAssetBundle( String assetBundleName )
		{
			StartCoroutine( LoadAssetBundle( m_assetBundleNamesToIdx[ assetBundleName ] ) );
		}
		
		private IEnumerator LoadAssetBundle( int assetBundleIdx )
		{
			// A bundle already loading is not loaded a second time.
			if( m_assetBundles[ assetBundleIdx ].isLoading ) { yield break; }
			m_assetBundles[ assetBundleIdx ].LoadAssetBundle();
			
			// Start a download of the given URL
			string url = "jar:file://" + Application.dataPath + "!/assets/" + m_bundlesPath + m_assetBundles[ assetBundleIdx ].assetBundleName + ".unity3d";
			
			// Pairs the URL with the stored hash for cache lookup. The hash must be a valid
			// Hash128 string.
			WWW www = WWW.LoadFromCacheOrDownload( url, Hash128.Parse( m_assetBundles[ assetBundleIdx ].lastHash ) );
			// Wait for download to complete
			
			yield return www;
			
			m_assetBundles[ assetBundleIdx ].loadedAssetBundle = www.assetBundle;
			m_assetBundles[ assetBundleIdx ].isLoading = false;
			www.Dispose();
		}

		/// <summary>
		/// Returns a reference to the AssetBundle, without any check
		/// </summary>
		public AssetBundle GetAssetBundle( String assetBundleName )
		{
			// An unknown name throws a KeyNotFoundException.
			int assetBundleIdx = m_assetBundleNamesToIdx[ assetBundleName ];
			
			// Returns null and starts a load, unless one is running, when the bundle is not loaded
			// yet. The caller must ask again later.
			if( m_assetBundles[ assetBundleIdx ].loadedAssetBundle == null ) 
			{ 
				StartCoroutine( LoadAssetBundle( assetBundleIdx ) );
				return null ;
			}
			
			return m_assetBundles[ assetBundleIdx ].loadedAssetBundle;
		}

		/// <summary>
		/// True if all bundles that must be loaded at start are loaded.
		/// </summary>
		public bool AreStartBundlesLoaded() { return m_areBundlesLoaded; }
		public int GetAssetBundlesCnt() { return m_assetBundles.Length; }
		#endregion functions
	}
#endregion classes
}
