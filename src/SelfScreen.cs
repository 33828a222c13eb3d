/*
 * Screenshot hotkeys for a camera. F11 renders this camera alone into an off-screen texture at
 * xres by yres and saves it as PNG. F6 saves the whole screen, GUI included, at four times its
 * size. Both number their files from a counter stored in PlayerPrefs under LastScreenshot, so the
 * numbers keep increasing across sessions.
 */
using UnityEngine;
using System;
using System.IO;


[RequireComponent(typeof(Camera))]
public class SelfScreen : MonoBehaviour
{
    private Camera cam;
    public Int32 xres = 2048;
    public Int32 yres = 1536;
    void Start()
    {
        cam = GetComponent<Camera>();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11))
            CaptureScreenshot(cam, xres, yres);
        if (Input.GetKeyDown(KeyCode.F6))
            CaptureScreenshotWithGUI(cam);
    }

    /// <summary>
    /// Order matters: the camera must target r before Render, and r must be the active render
    /// texture before ReadPixels, which copies from the active one. Both are reset afterwards so
    /// the camera draws to the screen again. The 2048 by 1536 fallbacks apply only when null is
    /// passed.
    /// </summary>
    void CaptureScreenshot(Camera c, int? resx, int? resy)
    {
        if (!PlayerPrefs.HasKey("LastScreenshot"))
            PlayerPrefs.SetInt("LastScreenshot", 0);
        Int32 i = PlayerPrefs.GetInt("LastScreenshot");
        int xsize = resx.HasValue ? resx.Value : 2048;
        int ysize = resy.HasValue ? resy.Value : 1536;
        RenderTexture r = new RenderTexture(xsize, ysize, 24);
        c.targetTexture = r;
        c.Render();
        RenderTexture.active = r;
        Texture2D screenshot = new Texture2D(xsize, ysize, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, xsize, ysize), 0, 0);
        RenderTexture.active = null;
        c.targetTexture = null;
        byte[] byteImage = screenshot.EncodeToPNG();
        Destroy(r);
        Destroy(screenshot);
        // The file is written to a fixed absolute folder, named screen plus the counter, and the
        // counter advances only after the write.
        File.WriteAllBytes(@"d:\Source\Dropbox\Public\screen" + i + ".png", byteImage);
        PlayerPrefs.SetInt("LastScreenshot", i + 1);
    }

    void CaptureScreenshotWithGUI(Camera c)
    {
        if (!PlayerPrefs.HasKey("LastScreenshot"))
            PlayerPrefs.SetInt("LastScreenshot", 0);
        Int32 i = PlayerPrefs.GetInt("LastScreenshot");
        Application.CaptureScreenshot(@"d:\Source\Dropbox\Public\screen" + i + ".png", 4);
        PlayerPrefs.SetInt("LastScreenshot", i + 1);
    }
}
