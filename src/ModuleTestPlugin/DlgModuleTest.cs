/*
 * Debug panel that loads a test resource of each scene node type and places what it loads. Awake
 * binds the widgets by name and subscribes to the "ResLoadFinish" broadcast. Start wires each load
 * button to read a trimmed id, or a TestResource default, wrap it in a one-id BaseResInfo and pass
 * it to TransactionProcess with the matching SceneNodeType. When a load finishes, OnResLoadFinish
 * routes the LoadResult by type to that type's result text. For types that yield an object, it
 * also links the object to that type's position field, which then shows and edits the object's
 * world position.
 */
using System;
using System.IO;
using NDPluginsKit.UISystem;
using SceneMgr;
using ResPlayerPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace ModuleTestPlugin
{
    [UIResource("/ModuleTestPlugin/DlgModuleTest")]
    public class DlgModuleTest : FrameworkBaseDlg
    {
        /// <summary>
        /// Position text fields, one per kind of loaded object; SetObjPos links each one to the
        /// matching object field below.
        /// </summary>
        public InputField  TerrainPos;
        public InputField  AvatarPos;
        public InputField  ScenePos;
        public InputField  _3DPNodePos;
        public InputField  AnimalPos;
        public InputField  ArticlePos;

        /// <summary>
        /// Last object loaded for each type, replaced on every finished load of that type;
        /// Environment and whole-scene Link3DP loads store none.
        /// </summary>
        public GameObject  TerrainObj;
        public GameObject  AvatarObj;
        public GameObject  SceneObj;
        public GameObject  _3DPNodeObj;
        public GameObject  AnimaObj;
        public GameObject  ArticleObj;

        public InputField TerrainInput;
        public Button TerrainBtn;
        public Text TerrainTxt;

        /// <summary>
        /// Level of detail sent with each avatar load as BaseResInfo.extra[0]; text that is not a
        /// number sends 0.
        /// </summary>
        public InputField AvatarLod;
        public InputField AvatarInput;
        public Button AvatarBtn;
        public Text AvatarTxt;

        public InputField WeatherInput;
        public Button WeatherBtn;
        public Text WeatherTxt;

        public InputField AnimalInput;
        public Button AnimalBtn;
        public Text AnimalTxt;

        public InputField _3DPInput;
        public Button _3DPBtn;
        public Text _3DPTxt;

        public InputField SceneInput;
        public Button SceneBtn;
        public Text SceneTxt;

        public InputField ArticleInput;
        public InputField ArticleLod;
        public Button ArticleBtn;
        public Text ArticleTxt;

        public InputField _3DPNodeInput;
        public Button _3DPNodeBtn;
        public Text _3DPNodeTxt;

        public InputField _CameraPosInput;

        public Button ClearCacheBtn;

        /// <summary>
        /// Bound to the widget named SupplementInputField; its text is the avatar style that
        /// GetHDAvatarPluginStyle returns.
        /// </summary>
        public InputField DynamicInput;

        public Button CloseBtn;

        /// <summary>
        /// Looks up child widgets by name; it is obtained in Awake and must be set before
        /// initPrefab runs.
        /// </summary>
        private FrameworkUIBind uiBind=null;

        /// <summary>
        /// Returns the supplement field's text unchanged, or "Realistic" when it is empty; the text
        /// is not trimmed, so a value of only spaces is returned as is.
        /// </summary>
        public string GetHDAvatarPluginStyle()
        {
            string _style = DynamicInput.GetComponent<InputField>().text;

            if (String.IsNullOrEmpty(_style))
            {
                _style = "Realistic";
            }

            return _style;
        }

        /// <summary>
        /// Shows or applies the position once, then replaces any earlier listener so that edits to
        /// the field move only the object passed in most recently.
        /// </summary>
        void SetObjPos(GameObject obj, InputField field) {
            setpos(obj, field);

            field.onValueChanged.RemoveAllListeners();
            field.onValueChanged.AddListener((text) => { setpos(obj, field); });
        }

        /// <summary>
        /// Empty text is filled with the object's current position as "x,y,z". Otherwise the text
        /// is split on ASCII or full-width commas and the first three parts become the new world
        /// position, e.g. "1,2.5，3" moves the object to (1, 2.5, 3). Fewer than three parts, or a
        /// part that is not a number, throws inside the try and the object stays where it is.
        /// </summary>
        public void setpos(GameObject obj, InputField field)
        {
            try {
                string pos = field.text.Trim();
                if (string.IsNullOrEmpty(pos))
                {
                    field.text = string.Format("{0},{1},{2}", obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                    return;
                }
                string[] vPos = pos.Split(new char[] { ',', '，' });
            obj.transform.position = new Vector3(float.Parse(vPos[0]), float.Parse(vPos[1]), float.Parse(vPos[2]));
            }
            catch (Exception)
            {
            }
        }

        public void ShowResultText(Text go, string result)
        {
            go.text = result;
        }

        //Unity消息，触发MonoBehaviour的Awake事件
        void Awake()
        {
            // On platforms other than the Windows player and editor, the dialog is drawn at double
            // scale.
            if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform!= RuntimePlatform.WindowsEditor)
            {
                this.transform.localScale = this.transform.localScale * 2;
            }

            uiBind = FrameworkUIUtil.GetUiBind(this.transform);

            // Subscribed here and removed in OnDestroy, so results are routed only while the
            // dialog exists.
            MessageHelper.AddListener<LoadResult>("ResLoadFinish", OnResLoadFinish);
            // Must run after GetUiBind, since every widget is looked up through uiBind.
            initPrefab();
        }

        void initPrefab()
        {
            // Lookup names must match the prefab's child names; these assignments overwrite any
            // references set in the inspector.
            TerrainInput = uiBind.GetComponent<InputField>("TerrainInputField");
            TerrainBtn = uiBind.GetComponent<Button>("TerrainButton");
            TerrainTxt = uiBind.GetComponent<Text>("TerrainResultText");

            AvatarInput = uiBind.GetComponent<InputField>("AvatarInputField");
            AvatarBtn = uiBind.GetComponent<Button>("AvatarButton");
            AvatarTxt = uiBind.GetComponent<Text>("AvatarResultText");
            AvatarLod = uiBind.GetComponent<InputField>("AvatarLodInputField");

            WeatherInput = uiBind.GetComponent<InputField>("WeatherInputField");
            WeatherBtn = uiBind.GetComponent<Button>("WeatherButton");
            WeatherTxt = uiBind.GetComponent<Text>("WeatherResultText");

            AnimalInput = uiBind.GetComponent<InputField>("AnimalInputField");
            AnimalBtn = uiBind.GetComponent<Button>("AnimalButton");
            AnimalTxt = uiBind.GetComponent<Text>("AnimalResultText");

            _3DPInput = uiBind.GetComponent<InputField>("3DPInputField");
            _3DPBtn = uiBind.GetComponent<Button>("3DPBtn");
            _3DPTxt = uiBind.GetComponent<Text>("3DPResultText");

            SceneInput = uiBind.GetComponent<InputField>("SceneInputField");
            SceneBtn = uiBind.GetComponent<Button>("SceneBtn");
            SceneTxt = uiBind.GetComponent<Text>("SceneResultText");

            ArticleInput = uiBind.GetComponent<InputField>("ArticleInputField");
            ArticleBtn = uiBind.GetComponent<Button>("ArticleBtn");
            ArticleTxt = uiBind.GetComponent<Text>("ArticleResultText");

            _3DPNodeInput = uiBind.GetComponent<InputField>("3DPNodeInputField");
            _3DPNodeBtn = uiBind.GetComponent<Button>("3DPNodeBtn");
            _3DPNodeTxt = uiBind.GetComponent<Text>("3DPNodeResultText");

            ClearCacheBtn = uiBind.GetComponent<Button>("ClearCacheBtn");
            DynamicInput = uiBind.GetComponent<InputField>("SupplementInputField");

            TerrainPos = uiBind.GetComponent<InputField>("TerrainPos");
            AvatarPos = uiBind.GetComponent<InputField>("AvatarPos");
            ScenePos = uiBind.GetComponent<InputField>("ScenePos");
            _3DPNodePos = uiBind.GetComponent<InputField>("3DPNodePos");
            AnimalPos = uiBind.GetComponent<InputField>("AnimalPos");
            ArticlePos = uiBind.GetComponent<InputField>("ArticlePos");

            _CameraPosInput = uiBind.GetComponent<InputField>("CameraPosInput");

            this.CloseBtn = uiBind.GetComponent<Button>("BnClose");
            uiBind.GetComponent<InputField>("SupplementInputField");
        }

        /// <summary>
        /// Builds "&lt;result&gt; 时间： &lt;interval&gt;毫秒", e.g. "True 时间： 250毫秒", and picks the
        /// widgets by result.type; types not listed below are ignored.
        /// </summary>
        void OnResLoadFinish(LoadResult result)
        {
            Debug.Log(" OnResLoadFinish " + result.ToString());

            string Txt = result.result+ " 时间： " + result.interval + "毫秒";
            if (result.type == SceneNodeType.Link3DP)
            {
                // nodemode marks a Link3DP result that was created as a single scene node and has
                // an object to place; a whole 3DP scene load only reports its text.
                if (result.nodemode)
                {
                    _3DPNodeObj= result.ob;
                    SetObjPos(_3DPNodeObj, _3DPNodePos);
                    ShowResultText(_3DPNodeTxt, Txt);
                }
                else
                {
                    ShowResultText(_3DPTxt, Txt);
                }
            }
            else if (result.type == SceneNodeType.Animal)
            {
                AnimaObj = result.ob;
                SetObjPos(AnimaObj, AnimalPos);
                ShowResultText(AnimalTxt, Txt);
            }
            else if (result.type == SceneNodeType.Character)
            {
                AvatarObj = result.ob;
                SetObjPos(AvatarObj, AvatarPos);

                ShowResultText(AvatarTxt, Txt);
            }
            else if (result.type == SceneNodeType.VoxelTerrain)
            {
                TerrainObj= result.ob;
                SetObjPos(TerrainObj, TerrainPos);
                ShowResultText(TerrainTxt, Txt);
            }
            else if (result.type == SceneNodeType.Environment)
            {
                // Environment results carry no object, so only the text is updated.
                ShowResultText(WeatherTxt, Txt);
            }
            else if (result.type == SceneNodeType.Model)
            {
                ArticleObj = result.ob;
                SetObjPos(ArticleObj, ArticlePos);
                ShowResultText(ArticleTxt, Txt);
            }
            else if (result.type == SceneNodeType.UnityScene)
            {
                SceneObj= result.ob;
                SetObjPos(SceneObj, ScenePos);
                ShowResultText(SceneTxt, Txt);
            }
        }

        /// <summary>
        /// Listeners are added here rather than in Awake so initPrefab has bound every button
        /// first; Unity runs Start after Awake.
        /// </summary>
        void Start()
        {
            TerrainBtn.onClick.AddListener(() => {
                string sceneguid = TerrainInput.text;
                sceneguid = sceneguid.Trim();

                // Blank or whitespace-only input falls back to the default terrain id; each load
                // sends exactly one id.
                if (string.IsNullOrEmpty(sceneguid)) sceneguid = TestResource.defTerrainGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(sceneguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.VoxelTerrain);

                Debug.Log("load SceneNodeType.VoxelTerrain guid " + sceneguid);
            });

            // Seeds the field with the main camera's position; edits are parsed like setpos and
            // move the camera, and text that does not parse is ignored.
            Vector3 pos = Camera.main.transform.position;
            _CameraPosInput.text = string.Format("{0},{1},{2}", pos.x, pos.y, pos.z);
            _CameraPosInput.onValueChanged.AddListener((string result) => {
                try
                {
                    string[] ar = result.Split(new char[] { ',', '，' });
                    Camera.main.transform.position = new Vector3(float.Parse(ar[0]), float.Parse(ar[1]), float.Parse(ar[2]));
                }
                catch
                {

                }
            });

            AvatarBtn.onClick.AddListener(() => {
                string avatarguid = AvatarInput.GetComponent<InputField>().text;
                avatarguid = avatarguid.Trim();
                int lod;
                // A failed parse leaves lod at 0, and it is still added to extra, where the
                // Character builder reads it as extra[0].
                int.TryParse(AvatarLod.GetComponent<InputField>().text, out lod);

                if (string.IsNullOrEmpty(avatarguid)) avatarguid = TestResource.defAvatarGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(avatarguid);
                info.extra.Add(lod);

                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Character);

                Debug.Log("load SceneNodeType.Character guid " + avatarguid);
            });

            WeatherBtn.onClick.AddListener(() => {
                string environmentguid = WeatherInput.GetComponent<InputField>().text;
                environmentguid = environmentguid.Trim();
                if (string.IsNullOrEmpty(environmentguid)) environmentguid = TestResource.defWeatherGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(environmentguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Environment);

                Debug.Log("load SceneNodeType.Environment guid " + environmentguid);
            });

            AnimalBtn.onClick.AddListener(() => {
                string animalguid = AnimalInput.GetComponent<InputField>().text;
                animalguid = animalguid.Trim();
                if (string.IsNullOrEmpty(animalguid)) animalguid = TestResource.defAnimalGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(animalguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Animal);

                Debug.Log("load SceneNodeType.Animal guid " + animalguid);
            });

            _3DPBtn.onClick.AddListener(() => {
                string _3dpguid = _3DPInput.GetComponent<InputField>().text;
                _3dpguid = _3dpguid.Trim();
                if (string.IsNullOrEmpty(_3dpguid)) _3dpguid = TestResource.def3dpGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(_3dpguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Link3DP);

                Debug.Log("load SceneNodeType.Link3DP guid " + _3dpguid);
            });

            _3DPNodeBtn.onClick.AddListener(() => {
                string _3dpguid = _3DPNodeInput.GetComponent<InputField>().text;
                _3dpguid = _3dpguid.Trim();
                if (string.IsNullOrEmpty(_3dpguid)) _3dpguid = TestResource.def3dpNodeGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(_3dpguid);
                // Uses ProcessNode instead of Process; the matching result arrives with nodemode
                // set and goes to the 3DP node widgets.
                TransactionProcess.ProcessNode(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Link3DP);

                Debug.Log("load SceneNodeType.Link3DP guid " + _3dpguid);
            });

            SceneBtn.onClick.AddListener(() => {
                string sceneguid = SceneInput.GetComponent<InputField>().text;
                sceneguid = sceneguid.Trim();
                if (string.IsNullOrEmpty(sceneguid)) sceneguid = TestResource.defSenceGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(sceneguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.UnityScene);

                Debug.Log("load SceneNodeType.UnityScene guid " + sceneguid);
            });

            ArticleBtn.onClick.AddListener(() => {
                string articleguid = ArticleInput.GetComponent<InputField>().text;
                articleguid = articleguid.Trim();
                if (string.IsNullOrEmpty(articleguid)) articleguid = TestResource.defArticalGuid;

                BaseResInfo info = new BaseResInfo();
                info.lstResId.Add(articleguid);
                TransactionProcess.Process(ModuleTestModule.mCurt3dpScene, info, SceneNodeType.Model);

                Debug.Log("load SceneNodeType.Model guid " + articleguid);
            });


            ClearCacheBtn.onClick.AddListener(() =>
            {
                // Caching.ClearCache empties Unity's asset bundle cache and reports whether it
                // could; the StreamingAssets cache folder is then deleted recursively either way.
                bool cacheCleared = Caching.ClearCache();
                if (!cacheCleared)
                {
                    Debug.Log("Unable to clear cache");
                }
                else
                {
                    Debug.Log("clear cache success");
                }

                string path = Application.dataPath + @"/StreamingAssets/cache";
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            });

            CloseBtn.onClick.AddListener(() =>
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgModuleTest>();
            });
        }

        void OnDestroy()
        {
            // Pairs with the AddListener in Awake, so a destroyed dialog receives no more load
            // results.
            MessageHelper.RemoveListener<LoadResult>("ResLoadFinish", OnResLoadFinish);
        }
    }
}
