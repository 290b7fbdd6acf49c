/*
 * A confirmation dialog whose prefab comes from the UIResource path. Awake looks up the button and
 * the text through the UI bind and wires the button to close the dialog through the UI manager.
 * ShowText relies on Awake having already found TipText.
 */
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;

namespace ModuleTestPlugin
{
    [UIResource("/ModuleTestPlugin/DlgConfirm")]
    public class DlgConfirm : FrameworkBaseDlg
    {
        private FrameworkUIBind uiBind;

        public Button ConfirmBtn;
        public Text TipText;

        void Awake()
        {
            uiBind = FrameworkUIUtil.GetUiBind(transform);
            initPrefab();
        }

        void initPrefab()
        {
            ConfirmBtn = uiBind.GetComponent<Button>("ConfirmBtn");
            TipText = uiBind.GetComponent<Text>("TipText");

            // The listener only closes the window. Callers get no result back from the click.
            ConfirmBtn.onClick.AddListener(()=> {

                FrameworkUIManager.GetInstance().CloseWnd<DlgConfirm>();
            });
        }

        public void ShowText(string text)
        {
            TipText.text = text;
        }

    }




}
