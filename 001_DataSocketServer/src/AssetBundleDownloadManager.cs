using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

using DataSocketServer;

[Serializable]
public enum FILELIST_INDEX
{
    LIST_CACHE = 0,     //filelist.txt (local cache)
	LIST_ALLFILE = 1,   //filelist.txt
	LIST_FULLFILE = 2,  //filelistfull.txt
	LIST_BIGFILE = 3,   //filelistbig.txt
	LIST_FIRSTFILE = 4, //firstfilelist.txt
    LIST_SECONDFILE = 5,//secondfilelist.txt
    LIST_THIRDFILE = 6  //thirdfilelist.txt
}

public class AssetBundleDownloadManager : MonoBehaviour
{
    private   AssetBundleDownloadManager.ABDownloadEvent       m_curr_download_evt = null;
    private   int                               m_download_cnt = 0;
    private   Dictionary<string, string>[]      m_files = null;
    protected string                            m_cache_filelist_txt;
    protected string[]                          m_download_list = null;
    protected int                               m_task_counter = 0;
    protected string[]                          m_secondDownload_list = null;
    protected string[]                          m_fouthDownload_list = null;
    public Transform                            m_download_panel;
    private bool                                m_bfulldownload = false;
    public Transform                            m_connectfail_panel;
    private double m_decompresstime=0;
    private float m_downloadtime=0;
    private double m_iotime=0;
    [HideInInspector] public float m_downloadPct = 0;
    public EventDelegate onStartDownloading;
    [HideInInspector] public bool flag = false;
   [HideInInspector] public List<EventDelegate> onStartDownloadFinish = new List<EventDelegate>();

    private bool m_beStarted = false;
    public string m_protocol = Protocol.http.ToString();
    public string m_host = "cdn.example:80";

    public string m_web_root = "static";
    protected string m_platform = string.Empty;
    protected string m_url_base = string.Empty;
    
    protected string[] filename = new string[7];
    protected string[][] m_fileinfo = new string[7][];

    protected string m_cache_folder = string.Empty;

    private Queue<ABDownloadEvent> m_download_queue = new Queue<ABDownloadEvent>();

    private Dictionary<string, string> defaultHeader = new Dictionary<string, string>();

	public static AssetBundleDownloadManager instance = null;

    public bool IsLoading()
    {
        return (m_curr_download_evt != null);
    }

    public string GetLoadingContent()
    {
        if (null != m_curr_download_evt)
        {
            return m_curr_download_evt.m_asset_path;
        }

        return null;
    }


    #region public method

    public bool DownLoadAsset(ABDownloadEvent evt)
    {
        m_download_queue.Enqueue(evt);
        return true;
    }

    public bool DownLoadAsset(string asset_path, _ABDownloadEventCallbackFunc callback)
    {
        ABDownloadEvent evt = new ABDownloadEvent();
        evt.m_asset_path = asset_path;
        evt.m_callback = callback;
        return DownLoadAsset(evt);
    }

    public bool DownLoadAsset(string asset_path, string asset_ext, string asset_hash, string asset_hash_u, _ABDownloadEventCallbackFunc callback)
    {
        ABDownloadEvent evt = new ABDownloadEvent();
        evt.m_asset_path = asset_path;
        evt.m_asset_ext = asset_ext;
        evt.m_asset_hash = asset_hash;
        evt.m_asset_hash_uncompress = asset_hash_u;
        evt.m_callback = callback;
        return DownLoadAsset(evt);
    }

    #endregion

    #region private method

    private IEnumerator StartDownLoad()
    {
		WWW bundleWWW = null;
		int bundle_size = 0;

		string assetPath = m_curr_download_evt.m_asset_path;

        string from_path = m_url_base + assetPath;
		if (m_curr_download_evt.m_asset_ext.Length > 0)
			from_path += "." + m_curr_download_evt.m_asset_ext;
		
		string save_path = m_cache_folder + "/" + assetPath;
		if (m_curr_download_evt.m_asset_ext.Length > 0)
			save_path += "." + m_curr_download_evt.m_asset_ext;

        float now = Time.time;
		bundleWWW = new WWW(Uri.EscapeUriString(from_path + PostRandomString()), null, defaultHeader);
		bundleWWW.threadPriority = ThreadPriority.High;
		
		yield return bundleWWW;
		
		byte[] bundle_data = null;
		if (bundleWWW.bytes != null)
		{
			bundle_data = bundleWWW.bytes;
			bundle_size = bundleWWW.bytes.Length;
		}
        m_downloadtime += Time.time - now;
        if (bundle_size > 0 && !IsInCacheFolder(save_path))
        {
            Debug.Log(Time.time + " path error : " + m_curr_download_evt.m_asset_path);
            bundle_data = null;
            bundle_size = 0;
        }
        if (bundle_size > 0)
		{
		  m_download_cnt++;
		  if (save_path.Contains(".bytes"))
		  {
			
			string myHash = MD5Utility.CalculateHash(bundle_data);
			if (m_curr_download_evt.m_asset_hash == string.Empty || m_curr_download_evt.m_asset_hash == myHash)
			{
				DateTime tNow = DateTime.Now;
				byte[] uncompressBytes = ZipCompress.DeCompress(bundle_data);
				m_decompresstime += (DateTime.Now - tNow).TotalMilliseconds;
				tNow = DateTime.Now;
				if (uncompressBytes != null)
				{
				string myHash_u = MD5Utility.CalculateHash(uncompressBytes);
				if (m_curr_download_evt.m_asset_hash_uncompress == string.Empty || m_curr_download_evt.m_asset_hash_uncompress == uncompressBytes.Length +","+ myHash_u)
				{
					File.WriteAllBytes(save_path, uncompressBytes);
					Debug.Log("write uncompress ");
				}
				else
				{bundle_data = null;
				bundle_size=0;
					Debug.Log(Time.time + " hash error u : " + m_curr_download_evt.m_asset_path + " by " + myHash_u);
				}
				}
				else{
					File.WriteAllBytes(save_path, bundle_data);
					Debug.LogWarning("uncompress error ");
				}
				uncompressBytes = null;
				m_iotime += (DateTime.Now - tNow).TotalMilliseconds;
			}
			else
			{bundle_data = null;
			bundle_size=0;
			Debug.Log(Time.time + " hash error : " + m_curr_download_evt.m_asset_path + " by " + myHash);
			}
		  }else if(save_path.Contains(".pack"))
		  {
			  if(SystemInfo.systemMemorySize < 600)GC.Collect();
			 string myHash = MD5Utility.CalculateHash(bundle_data);
			if (m_curr_download_evt.m_asset_hash == string.Empty || m_curr_download_evt.m_asset_hash == myHash)
			{
				DateTime tNow = DateTime.Now;
				ArrayList uncompressList = ZipCompress.UnZipBigFile(bundle_data);
				m_decompresstime += (DateTime.Now - tNow).TotalMilliseconds;
				tNow = DateTime.Now;
				if (uncompressList != null && uncompressList.Count > 0)
				{
					foreach( object obj in uncompressList)
			            {
                        BigFileEntry bfe = (BigFileEntry)obj;
						if (!IsInCacheFolder(m_cache_folder + "/" + bfe.name))
						{
							bundle_data = null;
							bundle_size = 0;
							Debug.Log(Time.time + " path error big file: " + bfe.name);
							bfe.data = null;
							continue;
						}
						string myHash_u = MD5Utility.CalculateHash(bfe.data);
						if ((m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(bfe.name) && m_files[(int)FILELIST_INDEX.LIST_FULLFILE][bfe.name] == (bfe.data.Length + "," + myHash_u)))
						{
							File.WriteAllBytes(m_cache_folder+"/"+ bfe.name, bfe.data);
							Debug.Log("write uncompress big file "+bfe.name);
							string finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][bfe.name];
							string txt = bfe.name + "," + finfo + "\n";
							Debug.Log("AppendAllText: " + txt);
							File.AppendAllText(filename[0],txt);
						}
						else if(m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(bfe.name)==false)
						{
							string finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][bfe.name];
							string txt = bfe.name + "," + finfo + "\n";
							string fhash = finfo.Split(',')[1];
							if (fhash == myHash_u ) 
							{
							File.WriteAllBytes(m_cache_folder+"/"+ bfe.name, bfe.data);
							Debug.Log("write big file "+bfe.name);
							Debug.Log("AppendAllText: " + txt);
							File.AppendAllText(filename[0],txt);
							}else
							{bundle_data = null;
								bundle_size=0;
					Debug.Log(Time.time + " hash error big file: " + bfe.name + " by " + myHash_u);}
						}
						else
					{bundle_data = null;
						bundle_size=0;
					Debug.Log(Time.time + " hash error u big file: " + bfe.name + " by " + myHash_u);}
			                bfe.data = null;
			            }
				  
				}
				else{
					
					Debug.LogWarning("uncompress error ");
				}
				if(uncompressList!=null)
				{uncompressList.Clear();uncompressList=null;}
				m_iotime += (DateTime.Now - tNow).TotalMilliseconds;
			}
			else
			{bundle_data = null;
			bundle_size=0;
			Debug.Log(Time.time + " hash error : " + m_curr_download_evt.m_asset_path + " by " + myHash);
			}
			if(SystemInfo.systemMemorySize < 600)GC.Collect();
		  }
		  else
			{
			  if (m_curr_download_evt.m_asset_hash == string.Empty || m_curr_download_evt.m_asset_hash == MD5Utility.CalculateHash(bundle_data)) {
                File.WriteAllBytes(save_path, bundle_data);
                 }else {bundle_data = null;
				bundle_size=0;
				 Debug.Log(Time.time + " hash error : " + m_curr_download_evt.m_asset_path);}
			}
        }
        else
            Debug.Log(Time.time + " download error : " + m_curr_download_evt.m_asset_path);

		
		_ABDownloadEventCallbackFunc callback = m_curr_download_evt.m_callback;
        m_curr_download_evt = null;

        if (bundleWWW != null)
        {
            bundleWWW = null;
        }
        
        bundle_data = null;
        
        if (null != callback)
        {
            callback(assetPath, bundle_size);              
        }
    }

    void Awake() {
	
		if(instance == null) 
		{
			instance = this;
			
    #if UNITY_EDITOR
        m_platform = Platform.windows.ToString();
    #elif (UNITY_IPHONE)
		m_platform = "ios";
    #elif (UNITY_ANDROID)
		m_platform = "android";
    #endif
            m_url_base = m_protocol + "://" + m_host + "/" + m_web_root + "/" + m_platform + "/"; ;
            m_cache_folder = Application.persistentDataPath;
			
			filename[0] = m_cache_folder+"/filelist.txt"; 
			filename[1] = "filelist.txt"; 
			filename[2] = "filelistfull.txt";
			filename[3] = "filelistbig.txt";
			filename[4] = "firstfilelist.txt";
			filename[5] = "secondfilelist.txt";
            filename[6] = "thirdfilelist.txt";
			
			defaultHeader.Add("Accept-Encoding", "gzip;q=0,deflate;q=0");
			defaultHeader.Add("TimeStamp", DateTime.Now.Ticks.ToString());
			
			m_files = new Dictionary<string, string>[7];
			for(int i=0;i<7;i++)m_files[i] = new Dictionary<string,string>();
			
			
		}
    }

    void Restart()
    {
        Application.Quit();
    }

    public void StartReady()
    {
        if (m_beStarted) return;
        m_beStarted = true;

        Debug.Log("m_cache_folder="+m_cache_folder);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GetFileInfoFromServer(FILELIST_INDEX.LIST_ALLFILE);
    }

    private void CreateCacheFolder(string folder)
    {
        if (!IsInCacheFolder(m_cache_folder + "/" + folder))
        {
            Debug.LogWarning("folder outside cache : " + folder);
            return;
        }
        Directory.CreateDirectory(m_cache_folder + "/" + folder);
    }

    private bool IsInCacheFolder(string path)
    {
        string root = Path.GetFullPath(m_cache_folder + "/").Replace('\\', '/');
        if (!root.EndsWith("/")) root += "/";
        string full = Path.GetFullPath(path).Replace('\\', '/');
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    private void GetFileInfoFromServer(FILELIST_INDEX a_index)
    {
        if (a_index >= FILELIST_INDEX.LIST_THIRDFILE+1) {
			BuildABFilesList();
            BuildCachedFilesList();
			BuildDownloadList();
            StartDownloadTask();
			return;}
        Debug.Log("GetFileInfo() " + a_index);
        StartCoroutine(GetFileInfo(a_index));
    }
private IEnumerator GetFileInfo(FILELIST_INDEX a_index)
{

	string url = m_url_base + filename[(int)a_index];
	WWW www = new WWW(url + PostRandomString(), null, defaultHeader);

            yield return www;

            if (www.error != null)
            {
                Debug.LogWarning("error: " + www.error);
                WarningSystem.Instance.ShowWarningMessageRetry("DownLoad Fail", "Please Check Network and Restart App", null, Restart);
                yield break;
            }

            if(www.text!=null){
			string txt = www.text;
			m_fileinfo[(int)a_index] =txt.Split(new char[]{'\r','\n'});
			FILELIST_INDEX next = a_index+1;
			a_index = next;
			GetFileInfoFromServer(next);
            }
 
    }

	private void BuildABFilesList()
	{
		Debug.Log("m_ab_fileinfo.Length= "+m_fileinfo[(int)FILELIST_INDEX.LIST_ALLFILE].Length);
		HashSet<string> subFolders = new HashSet<string>();
        for (int index = 1; index < 7; index++)
        {
		foreach(string txt in m_fileinfo[index])
		{if (txt.Length > 1){
			string[] split_txt = txt.Split(',');

                string assetName = split_txt[0];
                string info = assetName;
                if (split_txt.Length == 3)
                    info = split_txt[1] + "," + split_txt[2];
                else if (split_txt.Length == 2)
                    info = split_txt[1];
                try
                {
                    m_files[index].Add(assetName, info);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e.Message);
                }

			if(index == 1){
			string foldername = assetName.Substring(0, assetName.LastIndexOf("/"));
			if (!subFolders.Contains(foldername))
			{subFolders.Add(foldername);}
			}
		}
		}
        }
		if(subFolders.Count > 0) 
		{
			foreach(var folder in subFolders)
			{CreateCacheFolder(folder);}
		}
	}
    private void BuildCachedFilesList() 
    {
        m_fileinfo[(int)FILELIST_INDEX.LIST_CACHE] = null;
        m_files[(int)FILELIST_INDEX.LIST_CACHE].Clear();

        string fpath = filename[(int)FILELIST_INDEX.LIST_CACHE];
        if (!File.Exists(fpath))
        {
            Debug.Log("fpath not exist : " + fpath);
            return;
        }

        string fp = File.ReadAllText(fpath); 
        m_fileinfo[(int)FILELIST_INDEX.LIST_CACHE] = fp.Split('\n');
        Debug.Log("m_cache_fileinfo.Length=" + m_fileinfo[(int)FILELIST_INDEX.LIST_CACHE].Length);
        foreach (string txt in m_fileinfo[(int)FILELIST_INDEX.LIST_CACHE])
        {
            if (txt.Length > 0)
            {
                string[] split_txt = txt.Split(',');
                if (split_txt.Length == 3 &&
                    !string.IsNullOrEmpty(split_txt[0]) &&
                     !string.IsNullOrEmpty(split_txt[1]) &&
                      !string.IsNullOrEmpty(split_txt[2]))
                {
                    string assetName = split_txt[0];
                    string var_ver = split_txt[1];
                    string size = split_txt[2];
                    if (!m_files[(int)FILELIST_INDEX.LIST_CACHE].ContainsKey(assetName))
                    {
                        m_files[(int)FILELIST_INDEX.LIST_CACHE].Add(assetName, var_ver + "," + size);
                    }
                }
            }
        }
    }
    private void BuildDownloadList()
    {

        ArrayList list = new ArrayList();

        bool isBigFileChange = false;
        int oldVer = PlayerPrefs.GetInt("BigFileVer");
            int newVer = m_fileinfo[(int)FILELIST_INDEX.LIST_BIGFILE].Length > 0 ? System.Convert.ToInt32(m_fileinfo[(int)FILELIST_INDEX.LIST_BIGFILE][0]) : 0;
            if (oldVer != newVer)
            {
                isBigFileChange = true;
                PlayerPrefs.SetInt("BigFileVer", newVer);
            }
        if (m_files[(int)FILELIST_INDEX.LIST_CACHE].Count == 0 || isBigFileChange)
        {
            File.WriteAllText(filename[0],string.Empty);
            foreach (string fn in m_files[(int)FILELIST_INDEX.LIST_BIGFILE].Keys)
            {
                if (fn == m_fileinfo[(int)FILELIST_INDEX.LIST_BIGFILE][0]) continue;
                list.Add(fn);
            }
        }
        else
        {
            string newfilename = filename[0] + ".new";
            File.WriteAllText(newfilename, string.Empty);
            foreach (string fn in m_files[(int)FILELIST_INDEX.LIST_ALLFILE].Keys)
            {
                string new_finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][fn];
                if (m_files[(int)FILELIST_INDEX.LIST_CACHE].ContainsKey(fn))
                {
                    string old_finfo = m_files[(int)FILELIST_INDEX.LIST_CACHE][fn];
                    if (fn.Contains("BigFile") || (old_finfo.Equals(new_finfo) && File.Exists(m_cache_folder+"/"+fn)))
                    {
                        string txt = fn + "," + new_finfo + "\n";
                        File.AppendAllText(newfilename, txt);
                    }
					else
                    {
                        list.Add(fn);
                    }
                }
				else if (fn.Contains("BigFile")==false)
                {
					if(m_files[(int)FILELIST_INDEX.LIST_FIRSTFILE].ContainsKey(fn) || fn.Contains("Settings") || fn.Contains("StringTable")){
                    list.Add(fn);}
                }
            }
            if (list.Count > 0)
            {
                File.WriteAllText(filename[0], File.ReadAllText(newfilename));
                Debug.Log("overwrite: " + filename[0]);
            }
            else
            { 
                Screen.sleepTimeout = SleepTimeout.SystemSetting; 
                Debug.LogWarning("there is no ab need to download !");
            }
        }

        m_download_list = list.ToArray(typeof(string)) as string[];
    }

    private void StartDownloadTask()
    {
        if (m_download_list.Length > 0)
        {
            Application.runInBackground = true;

            m_task_counter = 0;
            flag = true;
            NextDownloadTask();
        }
        else
        {
            flag = false;	
			m_downloadPct = 100;
            GotoNextStage();
        }
    }

    private void NextDownloadTask()
    {
        if (m_task_counter < m_download_list.Length)
        {
			string fn = m_download_list[m_task_counter];
            string finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][fn];
            string total_size = finfo.Split(',')[0];
            string hash = finfo.Split(',')[1];
            string hash_u = string.Empty;
            if (m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(fn))
            {
                hash_u = m_files[(int)FILELIST_INDEX.LIST_FULLFILE][fn];
            }
			
				
			Debug.Log("DownLoadAsset fn: " + fn + " size: " + total_size);
            DownLoadAsset(fn, string.Empty, hash, hash_u, OnDownloadDone);
			
			
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Application.runInBackground = false;
			Debug.LogWarning("all download task done! ("+m_task_counter+") download ( "+m_downloadtime+" ) decompress ( "+m_decompresstime+" ) io ( "+m_iotime+" )");
			
                GotoNextStage();
        }
    }

    private void OnDownloadDone(string bundleName, int length) 
    {

        m_task_counter++;
		
		if (m_download_list.Length > 0)
			m_downloadPct = 100 * m_task_counter / m_download_list.Length;
		
        if (length > 0)
        {
            string assetName = bundleName;
            string variation_version = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][assetName];

            string txt = assetName + "," + variation_version + "\n";

            Debug.Log("AppendAllText: " + txt);
            File.AppendAllText(filename[0], txt);
        }
        NextDownloadTask();
    }

    

    private void GotoNextStage()
    {
        EventDelegate.Execute(onStartDownloadFinish);
        onStartDownloadFinish.Clear();
    }

	void Update()  {
			
        if (!IsLoading() && m_download_queue.Count > 0)
        {
            ABDownloadEvent item = m_download_queue.Dequeue();
            if (item != null)
            {
                m_curr_download_evt = item;
                StartCoroutine(StartDownLoad());
            }
        }
    }


    #endregion

    private void SecondDownloadStart()
    {
 
        if (m_secondDownload_list.Length > 0)
        {
            
            m_task_counter = 0;
             NextSecondDownloadTask();
        }
        else
        {
            Debug.Log("No SecondDownload");
        }
    }
    private void NextSecondDownloadTask()
    {
        if (m_task_counter < m_secondDownload_list.Length)
        {
            string fn = m_secondDownload_list[m_task_counter];
            string ab_finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][fn];
            string hash = ab_finfo.Split(',')[1];

            string hash_u = string.Empty;
            if (m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(fn))
            {
                hash_u = m_files[(int)FILELIST_INDEX.LIST_FULLFILE][fn];
            }


            Debug.Log("DownSecondLoadAsset fn: " + fn);

            DownLoadAsset(fn, string.Empty, hash, hash_u, OnSecondDownloadDone);
        }
        else
        {
            Debug.Log("SecondDownload Finish");
        }
    }
    private void OnSecondDownloadDone(string bundleName, int length)
    {

        m_task_counter++;
        if (length > 0)
        {
            string assetName = bundleName;
            string variation_version = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][assetName]; ;
            string txt = assetName + "," + variation_version + "\n";

            Debug.Log("AppendAllText: " + txt);
            File.AppendAllText(filename[0], txt);

        }
        NextSecondDownloadTask();
    }
    public bool CheckThirdFile(string a_path)
    {
          return true;
    }

    public string GetThirdDownload(string a_path)
    {
        return m_url_base + a_path;
    }

    public bool WriteCacheFile(string a_path, byte[] a_byte)
    {
        string fileName = m_cache_folder + "/" + a_path;
        if (a_byte.Length > 0)
        {

            string a_asset = a_path;
            if (!m_files[(int)FILELIST_INDEX.LIST_ALLFILE].ContainsKey(a_asset))
            {
                Debug.Log(Time.time + " download not in filelist : " + fileName);
                return false;
            }

            if (!IsInCacheFolder(fileName))
            {
                Debug.Log(Time.time + " path error : " + fileName);
                return false;
            }

            string new_finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][a_asset];
            string hash = new_finfo.Split(',')[1];
            string txt = a_asset + "," + new_finfo + "\n";

            if (hash != string.Empty && hash != MD5Utility.CalculateHash(a_byte))
            {
                Debug.Log("hash error: " + a_path);
                return false;
            }

            byte[] unCompressbytes =  ZipCompress.DeCompress(a_byte);
            File.WriteAllBytes(fileName, unCompressbytes);
            Debug.Log("write uncompress ");

            string hash_u = string.Empty;
            if (m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(a_asset))
            {
                hash_u = m_files[(int)FILELIST_INDEX.LIST_FULLFILE][a_asset];
            }

            if (hash_u == string.Empty || hash_u == unCompressbytes.Length + "," + MD5Utility.CalculateHash(unCompressbytes))
            {
                Debug.Log("AppendAllText: " + txt);
                File.AppendAllText(filename[0], txt);
                return true;
            }
            else
            {
                Debug.Log("hash error u: " + a_path);
            }
        }
        else
        {
            Debug.Log(Time.time+" download error : " + fileName);
        }
        return false;
    }

    public void ShowDownloading()
    {
        
        if (m_download_panel)
        {
            GameObject o =  GameObject.Find("net_downloading_panel");
            if(o)
            {           
                GameObject.Destroy(o);
            }

            Transform t = Instantiate(m_download_panel) as Transform;
            t.name = "net_downloading_panel";
            t.localPosition = new Vector3(0f, 0f, 0f);
            t.gameObject.AddComponent<DontDestroyObj>();
        }
    }

    public void HideDownloading()
    {
        GameObject o = GameObject.Find("net_downloading_panel");
        if (o)
        {
            GameObject.Destroy(o);
        }    
    }

    public void fouthDownloadStart()
    {
        Debug.Log("fouthDownloadStart");
        if (m_bfulldownload) return;
            m_bfulldownload = true;

        BuildfouthDownloadList();
        if (m_fouthDownload_list.Length > 0)
        {
            ShowDownloading();
            m_task_counter = 0;
            NextFouthDownloadTask();
        }
        else
        {
            Debug.Log("No FouthDownload");
        }
    }
    private void BuildfouthDownloadList()
    {
        
        ArrayList list = new ArrayList();
        if(m_files[(int)FILELIST_INDEX.LIST_CACHE].Count == 0){
        }else {
            
 
            string newfilename = filename[0] + ".new";
            File.WriteAllText(newfilename, string.Empty);
            foreach (string fn in m_files[(int)FILELIST_INDEX.LIST_ALLFILE].Keys)
            {
                string new_finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][fn];
                if (m_files[(int)FILELIST_INDEX.LIST_CACHE].ContainsKey(fn))
                {
                    string old_finfo = m_files[(int)FILELIST_INDEX.LIST_CACHE][fn];               
                    if (old_finfo.Equals(new_finfo))
                    {
                        string txt = fn + "," + new_finfo + "\n";
                        File.AppendAllText(newfilename, txt);
                        continue;
                    }
                } 
                list.Add(fn);                
            }
    
            if (list.Count > 0)
            {
                File.WriteAllText(filename[0], File.ReadAllText(newfilename));
                Debug.Log("overwrite: " + filename[0]);
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting; 
                Debug.LogWarning("there is no ab need to download !");
            }
        }

        m_fouthDownload_list = list.ToArray(typeof(string)) as string[];
    }

    private void NextFouthDownloadTask()
    {
        if (m_task_counter < m_fouthDownload_list.Length)
        {
            string fn = m_fouthDownload_list[m_task_counter];
            string ab_finfo = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][fn];
            string hash = ab_finfo.Split(',')[1];
            string hash_u = string.Empty;
            if (m_files[(int)FILELIST_INDEX.LIST_FULLFILE].ContainsKey(fn))
            {
                hash_u = m_files[(int)FILELIST_INDEX.LIST_FULLFILE][fn];
            }


            Debug.Log("DownFouthDownload fn: " + fn);

            DownLoadAsset(fn, string.Empty, hash, hash_u, OnFouthDowndDone);
        }
        else
        {
            HideDownloading();
            Debug.Log("FouthDownload Finish");
        }
    }
    private void OnFouthDowndDone(string bundleName, int length)
    {

        m_task_counter++;
        if (length > 0)
        {
            string assetName = bundleName;
            string variation_version = m_files[(int)FILELIST_INDEX.LIST_ALLFILE][assetName]; ;
            
            string txt = assetName + "," + variation_version + "\n";

            Debug.Log("AppendAllText: " + txt);
            File.AppendAllText(filename[0], txt);

        }
       
        NextFouthDownloadTask();
    }

    public void ReDownload()
    {
        string fileName = filename[(int)FILELIST_INDEX.LIST_CACHE];
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        string newfilename = filename[(int)FILELIST_INDEX.LIST_CACHE] + ".new";
        if (File.Exists(newfilename))
        {
            File.Delete(newfilename);
        }

        Debug.Log("ReDownLoad Ready");
        Restart();
	}
	private string PostRandomString()
    {
        return "?p="+UnityEngine.Random.Range(1,10000);
    }
    public delegate void _ABDownloadEventCallbackFunc(string bundleName, int length);
    public class ABDownloadEvent
    {
        public _ABDownloadEventCallbackFunc m_callback = null;
        public string m_asset_path = string.Empty;
        public string m_asset_ext = "bytes";
        public string m_asset_hash = string.Empty;
        public string m_asset_hash_uncompress = string.Empty;
    }

    
}
