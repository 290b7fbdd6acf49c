/*
 * Runs the built host as a child process, sends it one command per line and asserts on the text it
 * prints. Each test goes through RunHost, so each test gets a fresh host and shares no in-memory
 * state with the others. WithStyleFile swaps the style file on disk around one check. All tests
 * share that file, so test parallelization is turned off for the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs a person runs from the host: each test starts the host and types its commands.
/// </summary>
public class HostTests
{
    /// <summary>
    /// The host prints a loaded object under its id, so tests show and match objects by these
    /// values.
    /// </summary>
    const string Terrain = "a986a8fa-4005-4d6e-923d-c3894f4cf30f";
    const string Animal = "71b726ec-867c-421d-bcd4-4920ed12801d";
    /// <summary>
    /// Regex tail for a result line: fixed text around a run of digits and dots. Adding it to a
    /// row's result text lets Assert.Matches check both the outcome and that a timing follows.
    /// </summary>
    const string Done = @" 时间： [\d.]+毫秒";

    internal static string RunHost(params string[] commands)
    {
        // DOTNET_HOST_PATH, when set, names the dotnet executable to run. Otherwise plain dotnet
        // is found on the PATH. Encoding UTF-8 without a byte order mark keeps stray bytes off the
        // front of the first command.
        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "Host.dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8
        };
        using (Process host = Process.Start(start))
        {
            // Closing input after the whole script ends the host's command stream; without it,
            // ReadToEnd could wait forever.
            host.StandardInput.Write(string.Join("\n", commands) + "\n");
            host.StandardInput.Close();
            // Output is read to the end before WaitForExit, so a host that fills the pipe buffer
            // cannot stall.
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    internal static void WithStyleFile(string content, Action check)
    {
        // The shipped content is read before any change and written back in finally, so a failing
        // check still restores the file. A missing file makes ReadAllText throw before anything is
        // touched. Null content deletes the file.
        string path = Application.streamingAssetsPath + Config.HDAvatarPluginStyleFile;
        string shipped = File.ReadAllText(path);
        if (content == null)
        {
            File.Delete(path);
        }
        else
        {
            File.WriteAllText(path, content);
        }
        try
        {
            check();
        }
        finally
        {
            File.WriteAllText(path, shipped);
        }
    }

    [Fact]
    public void ModuleStartLogsTheStyle()
    {
        Assert.Contains("HDAvatar ResourePipline:Realistic", RunHost());
    }

    [Fact]
    public void ModuleStartsWhenTheStyleFileHasACommentOrIsMissing()
    {
        WithStyleFile("<LoginInfo><!-- note --><Info Style=\"Cartoon\"/></LoginInfo>",
            () => Assert.Contains("HDAvatar ResourePipline:Cartoon", RunHost()));
        WithStyleFile(null, () => Assert.Contains("CameraPosInput: 0,0,0", RunHost("menu 模块化测试/测试", "show CameraPosInput")));
    }

    [Fact]
    public void ConfigReadsTheStyleOfTheStyleFile()
    {
        // Config runs in this process, not in the host. Cartoon comes back as written, while an
        // empty Style and a missing file both fall back to Realistic.
        WithStyleFile("<LoginInfo><Info Style=\"Cartoon\"/></LoginInfo>", () => Assert.Equal("Cartoon", Config.GetHDAvatarPluginStyle()));
        WithStyleFile("<LoginInfo><Info Style=\"\"/></LoginInfo>", () => Assert.Equal("Realistic", Config.GetHDAvatarPluginStyle()));
        WithStyleFile(null, () => Assert.Equal("Realistic", Config.GetHDAvatarPluginStyle()));
    }

    [Fact]
    public void MenuOpensTheTestPanel()
    {
        string output = RunHost("menu", "menu 模块化测试/测试", "show CameraPosInput");
        Assert.Contains("模块化测试/测试", output);
        Assert.Contains("CameraPosInput: 0,0,0", output);
    }

    [Fact]
    public void NodeRowsLoadTheirDefaultsAndBindThePosition()
    {
        // TerrainPos reads 0,0,0 before typing, and typing 1,2,3 moves the object named by the
        // Terrain id. The trailing space ends the position because show prints more after it, as
        // the rotation in the last test shows.
        string output = RunHost("menu 模块化测试/测试", "click TerrainButton", "click WeatherButton", "click AnimalButton", "click ArticleBtn", "click SceneBtn",
            "show TerrainResultText", "show WeatherResultText", "show AnimalResultText", "show ArticleResultText", "show SceneResultText",
            "show TerrainPos", "type TerrainPos 1,2,3", "show " + Terrain);
        foreach (string row in new[] { "Terrain", "Weather", "Animal", "Article", "Scene" })
        {
            Assert.Matches(row + "ResultText: True" + Done, output);
        }
        Assert.Contains("TerrainPos: 0,0,0", output);
        Assert.Contains(Terrain + ": 1,2,3 ", output);
    }

    [Fact]
    public void FailedLoadShowsFalse()
    {
        string output = RunHost("menu 模块化测试/测试", "type TerrainInputField no-such-id", "click TerrainButton", "show TerrainResultText");
        Assert.Matches("TerrainResultText: False" + Done, output);
    }

    [Fact]
    public void AvatarRowHandsTheLodToTheScene()
    {
        // The logged Character line carries the LOD as its middle value: 2 stays 2, and text that
        // does not parse, such as high, is sent as 0.
        string output = RunHost("menu 模块化测试/测试", "type AvatarLodInputField 2", "click AvatarButton", "show AvatarResultText",
            "type AvatarLodInputField high", "click AvatarButton");
        Assert.Matches("AvatarResultText: True" + Done, output);
        Assert.Contains("Character False,2,False", output);
        Assert.Contains("Character False,0,False", output);
    }

    [Fact]
    public void PackageRowLoadsThePackageAsAScene()
    {
        string output = RunHost("menu 模块化测试/测试", "click 3DPBtn", "show 3DPResultText");
        Assert.Contains("curScene Load Guid:f52f75ce-87bc-4408-94f5-9f502c31caf9", output);
        Assert.Matches("3DPResultText: True" + Done, output);
    }

    [Fact]
    public void PackageNodeRowClearsTheSceneFirst()
    {
        // A terrain is loaded first, so its absence afterwards shows that the package-node row
        // clears the scene before loading.
        string output = RunHost("menu 模块化测试/测试", "click TerrainButton", "click 3DPNodeBtn", "show 3DPNodeResultText", "show 3DPNodePos", "show " + Terrain);
        Assert.Matches("3DPNodeResultText: True" + Done, output);
        Assert.Contains("3DPNodePos: 0,0,0", output);
        Assert.Contains("no object " + Terrain, output);
    }

    [Fact]
    public void PositionFieldMovesOnlyOnTextThatParses()
    {
        // The full-width commas in 1，2，3 still parse and move the animal. 4,5 has two parts and
        // leaves it at 1,2,3. After empty text, the field reads 1,2,3.
        string output = RunHost("menu 模块化测试/测试", "click AnimalButton", "type AnimalPos 1，2，3", "type AnimalPos 4,5", "show " + Animal,
            "type AnimalPos", "show AnimalPos");
        Assert.Contains(Animal + ": 1,2,3 ", output);
        Assert.Contains("AnimalPos: 1,2,3", output);
    }

    [Fact]
    public void CameraFieldMovesTheCamera()
    {
        Assert.Contains("Main Camera: 5,6,7 ", RunHost("menu 模块化测试/测试", "type CameraPosInput 5,6,7", "show Main Camera"));
    }

    [Fact]
    public void ClearCacheDeletesTheCacheFolder()
    {
        string cache = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "cache");
        Directory.CreateDirectory(cache);
        Assert.Contains("clear cache success", RunHost("menu 模块化测试/测试", "click ClearCacheBtn"));
        Assert.False(Directory.Exists(cache));
    }

    [Fact]
    public void CloseClosesThePanelAndTheMenuReopensIt()
    {
        // After closing, the result text is gone, and a reopened panel starts with empty text.
        // Exactly one OnResLoadFinish is printed, for the one click made after reopening.
        string output = RunHost("menu 模块化测试/测试", "click BnClose", "show TerrainResultText", "menu 模块化测试/测试", "show TerrainResultText", "click AnimalButton");
        Assert.Contains("no object TerrainResultText", output);
        Assert.Contains("TerrainResultText: \n", output);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "OnResLoadFinish"));
    }

    [Fact]
    public void CameraControlMovesTheCameraByAHeldAxis()
    {
        // One second at axis 1 moves x to -63.75, so a positive Horizontal axis moves the camera
        // toward negative x.
        string output = RunHost("menu 相机/控制相机", "axis Horizontal 1", "wait 1", "axis Horizontal 0", "show Main Camera");
        Assert.Contains("Main Camera: -63.75,0,0 ", output);
    }

    [Fact]
    public void ZoomStaysWithinItsRange()
    {
        Assert.Contains("Main Camera: 0,0,1000 ", RunHost("menu 相机/控制相机", "axis Scroll 1", "wait 100", "show Main Camera"));
    }

    [Fact]
    public void TurnButtonAddsNinetyDegreesOfYawOnceHoweverOftenTheMenuIsChosen()
    {
        string output = RunHost("menu 相机/控制相机", "menu 相机/控制相机", "gui 翻转90", "show Main Camera");
        Assert.Contains("Main Camera: 0,0,0 rotation 0,90,0", output);
    }
}
