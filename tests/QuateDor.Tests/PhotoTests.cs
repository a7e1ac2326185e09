/*
 * Tests the host-embedded mode. The app is started embedded, given a user through a getUserInfo
 * message, and then opened with a NativeMessage whose type picks the job. The trace test follows a
 * picture into CopyFigure, draws a room over it, and checks that the house sent to the host
 * carries the picture and reopens with it. The photo tests tap and drag on the editor through
 * Touch. They then read the marks from the file whose path the app passes to the host's
 * savePhotoEditData call.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The host's picture jobs: tracing a floor plan (type 10100) and marking a photo (type 10200).</summary>
public class PhotoTests
{
    /// <summary>
    /// Writes a 64 by 48 gradient PNG to plan.png in the persistent data path and returns its path.
    /// SaveTests also uses it as an album pick.
    /// </summary>
    internal static string Picture()
    {
        var tex = new Texture2D(64, 48);
        for (int y = 0; y < 48; y++)
            for (int x = 0; x < 64; x++) tex.SetPixel(x, y, new Color(x / 64f, y / 48f, 0.5f));
        string path = Path.Combine(Application.persistentDataPath, "plan.png");
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }

    internal static void OpenWith(string type, string data)
    {
        App.Start(embedded: true);
        // The host's user message comes before the job message, so the job runs for a signed-in
        // user.
        App.Run("send MsgManager getUserInfo {\"id\":\"u1\",\"phone\":\"13800000000\"}");
        ZHousePlayfabsDataClass.SetUserGuidStaus(0);
        DrawTests.Open(JsonUtility.ToJson(new NativeMessage { type = type, data = data }));
    }

    [Fact]
    public void ATracedPictureIsSavedWithTheHouseAndOpensWithItAgain()
    {
        OpenWith("10100", "{\"localPath\":\"" + Picture() + "\"}");
        Assert.True(App.Shown("TextureEdite"));
        // The picture dragged by 60, 40 stays under the finger.
        Transform picture = GameObject.Find("TextureEdite(Clone)/InputPanleBg/TarGetTexture").transform;
        Vector2 At() => RectTransformUtility.WorldToScreenPoint(UIControl.UIRoot.Instance.uiCamera, picture.position);
        Vector2 start = At();
        DrawTests.Drag(start, start + new Vector2(60, 40));
        Assert.True(Vector2.Distance(start + new Vector2(60, 40), At()) < 0.5f);
        App.Run("click TextureEdite(Clone)/InputPanleBg/InputPanle/SureBut", "frames 30");
        CopyFigure figure = CopyFigure.Instance;
        Assert.True(figure.IsOpenCopyMode);
        // The figure texture keeps the picture's 64-pixel width.
        Assert.Equal(64, figure.GetFigureTexture().width);
        Assert.True(figure.OnShowFigure);
        // The draw point's handle is dragged onto the picture, then the tip's start button.
        Vector3 handle = DrawTests.Driver.CMgr.Camera2D.WorldToScreenPoint(StaicPointOncopy.instance.transform.position);
        // The handle is dragged to world point (0, -3.5) on screen, moved by Global3D.AlignOffset.
        // That is the corner the room is drawn from.
        DrawTests.Drag(handle, DrawTests.OnScreen(0, -3.5f) - Global3D.AlignOffset);
        App.Run("click 3DUI(Clone)/WorldUIRoot/Dynamic/SetDrawPointTip(Clone)/StartDraw", "frames 30");
        // The four corners (0,-0.5), (2,-0.5), (2,-3.5) and (0,-3.5) must give four walls and one
        // room controller.
        DrawTests.Draw(0, -0.5f, 2, -0.5f, 2, -3.5f, 0, -3.5f);
        Assert.Equal(4, DrawTests.Level.Walls.Count);
        Assert.Single(DrawTests.Driver.RMgr.Controllers);
        // The SaveHouseData message makes the app write its reply to msg.txt, which is read back
        // as a NativeMessage.
        App.Run("click Draw3D/Title/BackBtn", "send MsgManager SaveHouseData");
        var sent = JsonUtility.FromJson<NativeMessage>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "msg.txt")));
        var house = JsonUtility.FromJson<NativeHouseInfo>(sent.data).houseData;
        Assert.Contains("\"Walls\":[{", house.threeDData);
        var info = JsonUtility.FromJson<CopyFiureInfo>(house.figureData);
        var back = new Texture2D(2, 2);
        // LoadImage replaces the 2 by 2 placeholder with the saved file's own size and pixels.
        Assert.True(back.LoadImage(File.ReadAllBytes(info.localFigurePath)));
        Assert.Equal(64, back.width);
        // The centre pixel (32, 24) has red 32/64 = 0.5, compared to two decimals, so the colours
        // survived the save.
        Assert.Equal(0.5f, back.GetPixel(32, 24).r, 2);
        // Reopening with the same message must restore both the walls and the figure.
        DrawTests.Open(JsonUtility.ToJson(sent));
        Assert.Equal(4, DrawTests.Level.Walls.Count);
        Assert.True(figure.IsOpenCopyMode);
        Assert.Equal(64, figure.GetFigureTexture().width);
        // A picture wider and taller than the screen fits by its width.
        string wide = Path.Combine(Application.persistentDataPath, "wide.png");
        File.WriteAllBytes(wide, new Texture2D(1500, 1400).EncodeToPNG());
        OpenWith("10100", "{\"localPath\":\"" + wide + "\"}");
        // 1500 by 1400 becomes 750 by 700, a factor of 0.5 taken from the width, which keeps the
        // aspect ratio.
        Assert.Equal(new Vector2(750, 700), ((RectTransform)GameObject.Find("TextureEdite(Clone)/InputPanleBg/TarGetTexture").transform).sizeDelta);
    }

    /// <summary>
    /// Panel prefixes the editor's object paths. Tools and TypeText are whole command prefixes, and
    /// TypeText ends in a space so the words can follow it.
    /// </summary>
    const string Panel = "PhotoEditor_Panel(Clone)/", Tools = "click " + Panel + "EditTools/", TypeText = "type " + Panel + "TextMark_Panel(Clone)/TextMark/Image/InputField ";

    /// <summary>A touch on the photo editor, x and y from the screen's centre in the UI's reference pixels.</summary>
    static string Touch(string phase, float x, float y)
    {
        // k turns reference pixels into screen pixels. On a screen twice Config3D.PhoneSize.x
        // wide, x = 20 lands 40 pixels right of centre. y uses the same k.
        float k = Screen.width / Config3D.PhoneSize.x;
        return $"touch {phase} {Screen.width / 2f + x * k} {Screen.height / 2f + y * k}";
    }

    /// <summary>The host opens a photo that has a repair mark at (100, -50).</summary>
    static void OpenPhotoWithARepairMark()
    {
        var kept = new PhotoJsonStuct.Mark();
        kept.textureMark.Add(new PhotoJsonStuct.TextureMark { id = "t1", pos = new Vector3(100, -50, 0), size = new Vector2(80, 80), type = PhotoJsonStuct.TextureMarkType.Repair });
        // The mark JSON is nested as a string inside the photo data, which is itself the message
        // data.
        OpenWith("10200", JsonUtility.ToJson(new PhotoJsonStuct.MarkData { texturePath = Picture(), markData = JsonUtility.ToJson(kept) }));
    }

    [Fact]
    public void MarksAddedToAPhotoGoBackToTheHost()
    {
        OpenPhotoWithARepairMark();
        Assert.True(App.Shown("PhotoEditor_Panel"));
        // The text tool, a colour, a tap on the photo, the words, twice; the ruler tool, a drag; then the sure button.
        App.Run(Tools + "Menu_Button/Text", "frames 2", Tools + "ColorSelect/3", Touch("down", 20, 30), Touch("up", 20, 30), "frames 10");
        App.Run(TypeText + "墙面开裂");
        System.Threading.Thread.Sleep(1000); // a mark's id is the time to the second
        App.Run(Tools + "Menu_Button/Text", "frames 2", Tools + "ColorSelect/5", Touch("down", -200, 200), Touch("up", -200, 200), "frames 10");
        // The second text mark's input field is addressed with the #1 suffix.
        App.Run("type " + Panel + "TextMark_Panel(Clone)/TextMark/Image/InputField#1 渗水");
        App.Run(Tools + "Menu_Button/Ruler", "frames 2", Touch("down", -10, -120), Touch("move", 50, -120), Touch("move", 110, -120), Touch("up", 110, -120), "frames 10");
        App.Run(Tools + "Label_Panel/Sure", "frames 10");
        Assert.False(App.Shown("PhotoEditor_Panel"));
        var call = AndroidHost.Calls.Last(c => c.Method == "savePhotoEditData");
        // The call's first argument is a file path, and the file's JSON holds the thumbnail path
        // and the marks.
        var sent = JsonUtility.FromJson<PhotoJsonStuct.ThumbnailAndMark>(File.ReadAllText((string)call.Args[0]));
        Assert.True(File.Exists(sent.thumbnailUrl));
        var mark = JsonUtility.FromJson<PhotoJsonStuct.Mark>(sent.markData);
        Assert.Equal(2, mark.textMark.Count);
        var text = mark.textMark[0];
        Assert.Equal("墙面开裂", text.value);
        // ColorSelect/3 gave green and ColorSelect/5 gave red.
        Assert.Equal(Color.green, text.textColor);
        // Mark positions are stored in the same reference units Touch takes, so the tap at (20,
        // 30) comes back as (20, 30).
        Assert.True(Vector3.Distance(new Vector3(20, 30, 0), text.pos) < 0.01f);
        Assert.Equal("渗水", mark.textMark[1].value);
        Assert.Equal(Color.red, mark.textMark[1].textColor);
        var ruler = Assert.Single(mark.dimensionMark);
        // The ruler's ends are the down and up touches; the moves between them do not add points.
        Assert.True(Vector3.Distance(new Vector3(-10, -120, 0), ruler.leftcontrollerpos) < 0.01f);
        Assert.True(Vector3.Distance(new Vector3(110, -120, 0), ruler.rightcontrollerpos) < 0.01f);
        var texture = Assert.Single(mark.textureMark);
        Assert.Equal(PhotoJsonStuct.TextureMarkType.Repair, texture.type);
        Assert.True(Vector3.Distance(new Vector3(100, -50, 0), texture.pos) < 0.01f);
    }

    [Fact]
    public void TextMarksAreAddedOneAfterAnotherMovedByTheirBubbleAndDeleted()
    {
        OpenPhotoWithARepairMark();
        // Adds the first text mark at (-200, 100) with its words, then a second one at (150, -200)
        // left without words.
        App.Run(Tools + "Menu_Button/Text", "frames 2", Touch("down", -200, 100), Touch("up", -200, 100), "frames 10", TypeText + "门洞加宽");
        App.Run(Tools + "Menu_Button/Text", "frames 2", Touch("down", 150, -200), Touch("up", 150, -200), "frames 10");
        Assert.Equal(2, Object.FindObjectsOfType<TextMark>().Length);
        // The first is dragged by its bubble; the second, tapped, shows its delete image in its corner.
        App.Run(Touch("down", -200, 100), Touch("move", -190, 100), Touch("move", -100, 200), Touch("move", -50, 250), Touch("up", -50, 250), "frames 10");
        // The first tap selects the second mark. The tap 35 units left and 35 up from it hits its
        // delete image.
        App.Run(Touch("down", 150, -200), Touch("up", 150, -200), Touch("down", 115, -165), Touch("up", 115, -165), "frames 10");
        // Confirms the delete, then saves so the remaining marks are sent to the host.
        App.Run("click Delete_Panel/DeleteComponent_Panel/Sure_Button", Tools + "Label_Panel/Sure", "frames 10");
        var call = AndroidHost.Calls.Last(c => c.Method == "savePhotoEditData");
        var sent = JsonUtility.FromJson<PhotoJsonStuct.ThumbnailAndMark>(File.ReadAllText((string)call.Args[0]));
        var mark = JsonUtility.FromJson<PhotoJsonStuct.Mark>(sent.markData);
        var text = Assert.Single(mark.textMark);
        Assert.Equal("门洞加宽", text.value);
        Assert.True(Vector3.Distance(new Vector3(-50, 250, 0), text.pos) < 0.01f);
        Assert.Single(mark.textureMark); // closing the delete page does not make the host's marks again
    }
}
