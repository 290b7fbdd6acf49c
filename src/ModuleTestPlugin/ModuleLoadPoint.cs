/*
 * Acts as the on-demand module that prepares the 3dp test environment. Initialize logs the
 * configured HDAvatar style, runs the dependency setup and creates a TransactionScheduler object.
 * Static flags are shared between the menu handlers and the HDAvatar init callback. OnMenuRun
 * makes sure setup has run and initialises the agent system once. It then runs the test at once if
 * HDAvatar is ready; otherwise it shows a tip window and records the request, and
 * HDAvatarModuleInitRst later closes the window and runs the test.
 */
using UnityEngine;
using Tomato.Modularity;
using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;
using System;
using System.Reflection;
using ResTransfer;
using System.Xml;
using Action = System.Action;

namespace ModuleTestPlugin
{
    public class LoadResult
    {
        public SceneMgr.SceneNodeType type;
        public string interval;
        public string result;
        public bool nodemode = false;
        public GameObject ob;
    }

    [Module(ModuleName = "ModuleTestPlugin", OnDemand = true)]
    public class ModuleTestModule : IModule
    {
        #region 属性

        /// <summary>
        /// Set only at the end of ModuleTestInit. OnMenuRun checks it so setup still happens if the
        /// menu is used before Initialize.
        /// </summary>
        public static bool Initialized
        {
            get;
            private set;
        }
        #endregion

		/// <summary>
		/// Created on the first RunTest that succeeds and reused by later calls.
		/// </summary>
		public static SceneMgr.Scene mCurt3dpScene = null;

		/// <summary>
		/// 初始化
		/// </summary>
		public void Initialize(object parameter)
        {
            Debug.Log("ModuleTestPlugin初始化");

            TestHDAvatar();
		    ModuleTestInit();
		    // Every Initialize call creates one more scene object carrying a scheduler.
		    new GameObject("TransactionScheduler").AddComponent<ResPlayerPlugin.TransactionScheduler>();

		}

		/// <summary>
		/// mIsHDAvatarModuleInited gates RunTest. ModuleTestInit sets it directly when the HDAvatar
		/// path is skipped; otherwise the init-finished callback sets it. mIsRunning records that a
		/// menu run is waiting.
		/// </summary>
		public static bool mIsHDAvatarModuleInited = false;
		public static bool mIsRunning = false;
		public static bool mIsHaveHDAvatar = false;
		public static bool mAgentSystemInit = false;

		/// <summary>
		/// 读取HDAvatar配置文件并输出风格
		/// </summary>
		private void TestHDAvatar()
		{
			string path = Application.streamingAssetsPath + "/HDAvatarPlugin/HDAvatarPlugin.xml";
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			XmlReaderSettings setting = new XmlReaderSettings();
			setting.IgnoreComments = true;
			try
			{
				// The reader is disposed after loading. On any failure the error is logged and
				// xmlDoc stays empty, so the LoginInfo lookup below returns null.
				using (XmlReader reader = XmlReader.Create(path, setting))
					xmlDoc.Load(reader);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}

			XmlNode configRoot = xmlDoc.SelectSingleNode("LoginInfo");
			// Returns early when the file could not be read or its root element is absent, so the
			// module still initialises.
			if (configRoot == null)
			{
				Debug.LogErrorFormat("HDAvatar file not found!!");
				return;
			}
			foreach (XmlNode node in configRoot.ChildNodes)
			{
				// The reader skips comments; the cast assumes every other child of LoginInfo is an
				// element, so a text node would throw.
				XmlElement ele = (XmlElement)node;

				string resourePipline = ele.GetAttribute("ResourePipline");
				string ndrEnv = ele.GetAttribute("NDREnv");
				string userName = ele.GetAttribute("StrUserName");
				string password = ele.GetAttribute("StrPaswd");
				string style = ele.GetAttribute("Style");
				// GetAttribute returns an empty string for a missing attribute, so the length test
				// is what filters. Only a non-empty Style is logged.
				if (style != null && style.Length > 0)
				{
					Debug.LogErrorFormat("HDAvatar ResourePipline:{0}", style);
				}
			}
		}

		/// <summary>
		/// 模块化测试初始化方法
		/// </summary>
		private static void ModuleTestInit()
        {
			Debug.Log("开始初始3dp依赖的组件。");

			// HDAvatar readiness is left false only on non-Android platforms with mIsHaveHDAvatar
			// true; there it waits for the init-finished message. In all other cases the module
			// counts as ready at once.
			if (Application.platform != RuntimePlatform.Android && mIsHaveHDAvatar)
				{
					InitHDAvatarModule();
				}
                else
                {
                    mIsHDAvatarModuleInited = true;
			         Debug.Log(" ModuleTestInit mIsHDAvatarModuleInited = true ");

		         }

            // On Android the resource transfer component is not initialised.
            if (Application.platform != RuntimePlatform.Android )
			{
				InitVoxelTerrain();
			}

            Initialized = true;
        }

		private static void InitVoxelTerrain()
		{
            UserCenter.UcMacToken ucToken = null;

            // The component is given a "file" folder under persistentDataPath and a null token.
            ResTransferCompontent.Instance.Init(Application.persistentDataPath + "/file/", ucToken);
		}


        private static void InitHDAvatarModule()
        {
            // This only subscribes. The ready flag flips when "HDAvatarPlugin_InitModuleFinished"
            // is sent with true.
            MessageHelper.AddListener<bool>("HDAvatarPlugin_InitModuleFinished", HDAvatarModuleInitRst);
        }

	    /// <summary>
        /// 为主相机挂载相机控制
        /// </summary>
        [FrameworkMenuItem("相机" + "/控制相机")]
        static void OnCtrlRun()
		{
			// The check keeps repeated menu use from stacking DemoScript components. It needs
			// Camera.main to exist.
			if(Camera.main.gameObject.GetComponent<DemoScript>() == null)
			{
				DemoScript sc = Camera.main.gameObject.AddComponent<DemoScript>();
				sc.cameraGo = Camera.main.gameObject;
			}
		}

		/// <summary>
		/// 运行测试
		/// </summary>
		[FrameworkMenuItem("模块化测试" + "/" + "测试")]
        static void OnMenuRun()
        {  

            if(!Initialized)
            {
                ModuleTestInit();
            }
            // The flag is set before Init, so the agent system is initialised only once. The two
            // lambdas map a guid to its node's object in the default scene, and an object back to
            // its node's guid.
            if (!mAgentSystemInit)
            {
                mAgentSystemInit = true;
	            ActionSystemShell.AgentSystemMaster.singleton.Init(
		            guid => SceneMgr.SceneManager.Instance.DefaultScene.Root.GetSceneNode(guid).RealObject,
		            go => SceneMgr.SceneManager.Instance.FindSceneNode(go).Guid);
			}

                if (mIsHDAvatarModuleInited)
                {
                    RunTest();
                }
                else
                {
                    // Remembers the pending run so HDAvatarModuleInitRst can finish it once
                    // initialisation succeeds.
                    mIsRunning = true;
                    FrameworkUIManager.GetInstance().OpenWnd<DlgResPlayerTip>(false);
                }
        }

		static void HDAvatarModuleInitRst(bool result)
		{

			// On false the callback only logs. The flag stays false, so later menu runs keep
			// opening the tip window.
			if(result)
			{
				Debug.Log("InitHDAvatarModule sucess!");

			    Debug.Log(" HDAvatarModuleInitRst mIsHDAvatarModuleInited = true ");
                mIsHDAvatarModuleInited = true;


				// The tip window is closed and the test started only when a menu run is waiting.
				if (mIsRunning)
				{

                    FrameworkUIManager.GetInstance().CloseWnd<DlgResPlayerTip>();
                    RunTest();
				}
			}
			else
			{
				Debug.Log("InitHDAvatarModule Fail!");
			}
		}

        #region 事件处理

        static void RunTest()
        {
            Debug.Log("RunTest()!");

			// If CreateScene returns null, RunTest stops without opening the dialog, and the next
			// call tries again.
			if(mCurt3dpScene == null)
			{
				mCurt3dpScene = SceneMgr.SceneManager.Instance.CreateScene(true);
			}

			if(mCurt3dpScene == null)
            {
                return;
            }

            FrameworkUIManager.GetInstance().OpenWnd<DlgModuleTest>(false);
		}


		#endregion
	}
}
