/*
 * Empty dialog class bound to the ResPlayerPlugin tip UI resource path.
 */
using NDPluginsKit.UISystem;
using UnityEngine.UI;
using UnityEngine;
using ResPlayerPlugin;

namespace ModuleTestPlugin
{
    [UIResource("/ResPlayerPlugin/DlgResPlayerTip")]
    public class DlgResPlayerTip : FrameworkBaseDlg
    {
    }
}
