/*
 * Drives plug-in code directly inside the test process, with one host shared by every test. Tests
 * call the framework's own entry points, such as broadcasts, window opening and
 * TransactionProcess. They then run host commands such as wait to let frames pass before checking
 * scene objects or id lists. Because the host and scene manager persist between tests, each test
 * closes the windows and objects it opens.
 */
using System.Collections.Generic;
using System.Linq;
using ModuleTestPlugin;
using NDPluginsKit.UISystem;
using ResPlayerPlugin;
using SceneMgr;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// What other plug-ins call, in one running program: the avatar plug-in is there, so it sets
/// mIsHaveHDAvatar before the host initializes the modules.
/// </summary>
public class PluginTests
{
    /// <summary>
    /// The static initializer runs once, so the flag is set before the Host constructor runs, and
    /// all tests share this host.
    /// </summary>
    static readonly Host host = Start();

    static Host Start()
    {
        ModuleTestModule.mIsHaveHDAvatar = true;
        return new Host();
    }

    /// <summary>
    /// Ids keep their given order, which is the rotation order the processes walk through.
    /// </summary>
    static BaseResInfo Info(int countPerInterval, float duration, params string[] ids)
    {
        BaseResInfo info = new BaseResInfo { countPerInterval = countPerInterval, duration = duration };
        info.lstResId.AddRange(ids);
        return info;
    }

    /// <summary>
    /// Names of the root's direct children in sibling order; a loaded object is named by its
    /// resource id.
    /// </summary>
    static string[] Loaded(Scene scene)
    {
        return scene.Root.RealObject.transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();
    }

    [Fact]
    public void PendingAvatarModuleShowsTheTipUntilItReportsSuccess()
    {
        // wait 0 lets a frame pass so the broadcast is handled. A false result keeps the tip up
        // and the panel closed. Only true swaps the tip for the panel.
        host.Run("menu 模块化测试/测试");
        Assert.NotNull(GameObject.Find("DlgResPlayerTip"));
        MessageHelper.BroadcastMsg("HDAvatarPlugin_InitModuleFinished", new object[] { false });
        host.Run("wait 0");
        Assert.NotNull(GameObject.Find("DlgResPlayerTip"));
        Assert.Null(GameObject.Find("DlgModuleTest"));
        MessageHelper.BroadcastMsg("HDAvatarPlugin_InitModuleFinished", new object[] { true });
        host.Run("wait 0");
        Assert.Null(GameObject.Find("DlgResPlayerTip"));
        Assert.NotNull(GameObject.Find("DlgModuleTest"));
    }

    [Fact]
    public void PanelStyleIsTheSupplementFieldOrRealistic()
    {
        // Empty text falls back to Realistic. Closing and waiting one frame leaves no panel open
        // for later tests.
        DlgModuleTest panel = FrameworkUIManager.GetInstance().OpenWnd<DlgModuleTest>(false);
        panel.DynamicInput.text = "";
        Assert.Equal("Realistic", panel.GetHDAvatarPluginStyle());
        host.Run("type SupplementInputField Cartoon");
        Assert.Equal("Cartoon", panel.GetHDAvatarPluginStyle());
        FrameworkUIManager.GetInstance().CloseWnd<DlgModuleTest>();
        host.Run("wait 0");
    }

    [Fact]
    public void ConfirmShowsItsTextAndClosesOnConfirm()
    {
        DlgConfirm confirm = FrameworkUIManager.GetInstance().OpenWnd<DlgConfirm>(false);
        confirm.ShowText("确认删除？");
        Assert.Equal("确认删除？", GameObject.Find("TipText").GetComponent<UnityEngine.UI.Text>().text);
        host.Run("click ConfirmBtn");
        Assert.Null(GameObject.Find("DlgConfirm"));
    }

    [Fact]
    public void ListenerRaisesPointerEventsWithItsObject()
    {
        // The first click comes before any handler is attached, so it must not be recorded or
        // throw. Enter and exit are raised through ExecuteEvents on the object itself.
        GameObject target = new GameObject("Listened");
        UIEventListener listener = target.AddComponent<UIEventListener>();
        host.Run("click Listened");
        List<string> raised = new List<string>();
        listener.OnClick += obj => raised.Add("click " + obj.name);
        listener.OnMouseEnter += obj => raised.Add("enter " + obj.name);
        listener.OnMouseExit += obj => raised.Add("exit " + obj.name);
        host.Run("click Listened");
        ExecuteEvents.Execute<IPointerEnterHandler>(target, new PointerEventData(), (handler, data) => handler.OnPointerEnter(data));
        ExecuteEvents.Execute<IPointerExitHandler>(target, new PointerEventData(), (handler, data) => handler.OnPointerExit(data));
        Assert.Equal(new[] { "click Listened", "enter Listened", "exit Listened" }, raised);
        GameObject.Destroy(target);
    }

    [Fact]
    public void UntimedProcessLoadsCountPerIntervalCappedAtTheCountInRotation()
    {
        // Duration 0 loads at once and objects accumulate. The first call loads 2 ids. The second
        // call asks for 5 but gets 3, the number of ids. It continues the rotation from the third
        // id: artical, terrain, animal.
        Scene scene = SceneManager.Instance.CreateScene(false);
        BaseResInfo info = Info(2, 0, TestResource.defTerrainGuid, TestResource.defAnimalGuid, TestResource.defArticalGuid);
        TransactionProcess.Process(scene, info, SceneNodeType.Model);
        Assert.Equal(new[] { TestResource.defTerrainGuid, TestResource.defAnimalGuid }, Loaded(scene));
        info.countPerInterval = 5;
        TransactionProcess.Process(scene, info, SceneNodeType.Model);
        Assert.Equal(new[] { TestResource.defTerrainGuid, TestResource.defAnimalGuid, TestResource.defArticalGuid, TestResource.defTerrainGuid, TestResource.defAnimalGuid }, Loaded(scene));
    }

    [Fact]
    public void UntimedProcessDropsAFailedId()
    {
        Scene scene = SceneManager.Instance.CreateScene(false);
        // The single slot went to the failing id, so nothing loads, and that id is removed from
        // the list.
        BaseResInfo info = Info(1, 0, "no-such-id", TestResource.defAnimalGuid);
        TransactionProcess.Process(scene, info, SceneNodeType.Animal);
        Assert.Empty(Loaded(scene));
        Assert.Equal(new[] { TestResource.defAnimalGuid }, info.lstResId);
    }

    [Fact]
    public void TimedProcessHoldsEachBatchForItsDurationThenLoadsTheNext()
    {
        // Duration 1 holds each batch for a second. At 0.5 s the first two ids are shown. By 1.5 s
        // they are replaced by artical and terrain. With the list cleared, the last batch expires
        // and nothing replaces it.
        Scene scene = SceneManager.Instance.CreateScene(false);
        BaseResInfo info = Info(2, 1, TestResource.defTerrainGuid, TestResource.defAnimalGuid, TestResource.defArticalGuid);
        TransactionProcess.Process(scene, info, SceneNodeType.Model);
        host.Run("wait 0.5");
        Assert.Equal(new[] { TestResource.defTerrainGuid, TestResource.defAnimalGuid }, Loaded(scene));
        host.Run("wait 1");
        Assert.Equal(new[] { TestResource.defArticalGuid, TestResource.defTerrainGuid }, Loaded(scene));
        info.lstResId.Clear();
        host.Run("wait 2");
        Assert.Empty(Loaded(scene));
    }

    [Fact]
    public void TimedProcessNodeDropsFailingIdsAndStopsWhenNoneIsLeft()
    {
        // The first failing id is dropped during the call itself. The second is dropped at the
        // next interval. With no ids left, nothing is ever loaded.
        SceneManager.Instance.CreateScene(true);
        Scene scene = SceneManager.Instance.DefaultScene;
        BaseResInfo info = Info(1, 1, "no-such-a", "no-such-b");
        TransactionProcess.ProcessNode(scene, info, SceneNodeType.Link3DP);
        Assert.Equal(new[] { "no-such-b" }, info.lstResId);
        host.Run("wait 1.5");
        Assert.Empty(info.lstResId);
        host.Run("wait 2");
        Assert.Empty(Loaded(scene));
    }
}
