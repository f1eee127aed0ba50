/*
 * Shares the game through the native share sheet as plain text, as text with a bundled video, or
 * as text with a fresh screenshot. The video and screenshot options first write a file into
 * persistent storage, then pass its path, a MIME type and the provider name to NativeShare.
 */
using PartaGames.Social;
using System.Collections;
using System.IO;
using Firebase.Analytics;
using UnityEngine;

public class ShareHandler : MonoBehaviour
{
    public RenderTexture tex;
    public Texture2D tex2d;

    /// <summary>
    /// The provider authority name passed to every NativeShare call in this class.
    /// </summary>
    private static readonly string FILE_PROVIDER_NAME = "com.example.vendingmachinetimelessfun.nativeshare.fileprovider";
    static readonly string TITLE = "Vending machine timeless fun!";
    static readonly string TEXT = "Join the fun! https://links.example/vendingmachine";

    /// <summary>
    /// Renders the main camera into a screen-sized texture, reads it back, writes it out as
    /// screenshot.png and returns the full path.
    /// </summary>
    string TakeScreenshot()
    {
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        rt.Create();

        int iWidth = rt.width;
        int iHeight = rt.height;

        Camera.main.targetTexture = rt;
        Texture2D img = new Texture2D(iWidth, iHeight, TextureFormat.RGB24, false);
        Camera.main.Render();

        RenderTexture.active = rt;

        img.ReadPixels(new Rect(0, 0, iWidth, iHeight), 0, 0);

        // The camera and the active render texture are detached before release so that later
        // frames draw to the screen again.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        rt.Release();

        byte[] bytes = img.EncodeToPNG();

        string filename = Application.persistentDataPath + "/screenshot.png";
        File.WriteAllBytes(filename, bytes);
        return filename;
    }

    public void ShareText()
    {
        NativeShare.Share(TITLE, TEXT, FILE_PROVIDER_NAME);
    }

    public void ShareTextAndImage()
    {
        StartCoroutine(captureScreenshot());
    }

    public void ShareTextAndVIdeo()
    {
        // paths: For Unity Android: jar:file:///data/app/my.package.name-1.apk!/assets
        StartCoroutine(DoShareTextAndVideo());
    }

    public IEnumerator DoShareTextAndVideo()
    {
        // LOAD VIDEO
        string videoPath = Application.streamingAssetsPath + "/small_1_1.mp4";

        // The streaming assets path may not be a plain file path, so the video is read through WWW
        // and copied into persistent storage before it is shared.
        WWW data = new WWW(videoPath);
        while (!data.isDone)
        {
            yield return null;
        }

        // COPY
        string filename = Application.persistentDataPath + "/small_1_1.mp4";
        File.WriteAllBytes(filename, data.bytes);

        Debug.Log("videoPath: " + filename);
        NativeShare.Share(TITLE, TEXT, filename, "video/mp4", FILE_PROVIDER_NAME);
    }

    IEnumerator captureScreenshot()
    {
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();

        // CREATE A NEW TEXTURE WITH THE WIDTH AND HEIGHT OF THE SCREEN
        tex = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        // A PlayerPrefs counter names each capture: with the counter at 3, this writes
        // screenshot+3.png and leaves 4 for the next share.
        string path = Application.persistentDataPath + "/screenshot+" + PlayerPrefs.GetInt("ScreenshotsTaken") + ".png";

        if (File.Exists(path)) {
            File.Delete(path);
        }
        
        PlayerPrefs.SetInt("ScreenshotsTaken", PlayerPrefs.GetInt("ScreenshotsTaken") + 1);

        Texture2D screenImage = new Texture2D(Screen.width, Screen.height);
        //Get Image from screen
        screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenImage.Apply();
        
        // RENDER THE SCREEN
        Graphics.Blit(screenImage, tex);
        // TELL THE GPU TO READ THE TEXTURE BUFFER FROM THE RENDERED FRAME
        RenderTexture.active = tex;
        // CAPTURE OUR SCREENSHOT TEXTURE FROM OUR CAMERA
        tex2d = new Texture2D(tex.width, tex.height);
        // The screen copy is blitted into tex and read back into tex2d, so the public fields hold
        // the most recent capture.
        tex2d.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex2d.Apply();

        RenderTexture.active = null;

        //Encode image into PNG and save it into File System
        byte[] imageBytes = tex2d.EncodeToPNG();
        File.WriteAllBytes(path, imageBytes);

        FirebaseAnalytics.LogEvent("Social",
            new Parameter("Share", "Present with screenshot")
        );

        NativeShare.Share(TITLE, TEXT, path, "image/*", FILE_PROVIDER_NAME);
    }
}
