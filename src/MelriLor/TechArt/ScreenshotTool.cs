/*
 * Saves a screenshot when a chosen key is released, with selected objects hidden for the capture
 * and shown again afterwards.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

namespace MelriLor.TechArt
{
    public class ScreenshotTool : MonoBehaviour
    {
        public GameObject[] ObjectsToHide;
        public string ScreenshotDir = @"E:\UnityScreenshots";
        public KeyCode ShortcutKey = KeyCode.F;
        public int SizeMultiplier = 1;

        private void Update()
        {
            // GetKeyUp fires once per release, so holding the key down takes only one screenshot.
            if (Input.GetKeyUp(ShortcutKey))
            {
                StartCoroutine(TakeScreenshot());
            }
        }

        private void ShowObjects(GameObject[] gameObjects, bool show)
        {
            if (gameObjects != null)
            {
                foreach (GameObject gameObject in gameObjects)
                {
                    gameObject.SetActive(show);
                }
            }
        }

        private IEnumerator TakeScreenshot()
        {
            // The objects are hidden for the capture, which is taken at the end of the frame, and
            // shown again after it.
            ShowObjects(ObjectsToHide, false);

            string path = GenerateFilePath();

            // The multiplier scales the output resolution; a value of 2 on a 1920 by 1080 screen
            // gives 3840 by 2160.
            Application.CaptureScreenshot(path, SizeMultiplier);

            Debug.Log("Screenshot saved at " + path);

            yield return new WaitForEndOfFrame();
            ShowObjects(ObjectsToHide, true);
        }

        private string GenerateFilePath()
        {
            // The folder is created on demand, so the first capture does not fail on a missing
            // directory.
            if (!Directory.Exists(ScreenshotDir))
            {
                Directory.CreateDirectory(ScreenshotDir);
            }

            // The timestamp runs down to ten-thousandths of a second, so repeated presses get
            // distinct file names.
            return Path.Combine(ScreenshotDir, @"screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmssffff") + ".png");
        }
    }
}
