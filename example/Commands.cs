/*
 * Drives the game from typed text. Start registers the scenes, loads scene 0 and runs one frame.
 * Run splits a line on spaces and dispatches on its first word. Commands that act on the game run
 * one frame afterwards, so their effect shows before the next command; wait and quit return
 * without it. Show prints the active Canvas tree through Describe, then every building and camera.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands, one a line, each followed by a frame.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Registers the scenes and loads the menu, as the engine does when the program starts.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    /// <summary>
    /// Returns the text to print. A blank or all-space line gives "" and runs no frame. For
    /// example, "click Play 2" presses the second button that matches Play.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string output = "";
        try
        {
            switch (words[0])
            {
                case "tap":
                    GUIController gui = GameController.self.gui;
                    // The menu builder in Scenes assigns no gui, so on the menu tap answers with
                    // this message and runs no frame.
                    if (gui == null)
                        return "nothing to tap here\n";
                    // Only pressPosition is filled; X and Y are read with the invariant culture,
                    // so "12.5" parses the same on any locale.
                    gui.ScreenClick(new PointerEventData { pressPosition = new Vector2(Number(words[1]), Number(words[2])) });
                    break;
                case "click":
                    // The button count defaults to 1 when no third word is given.
                    output = Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "key":
                    Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "axis":
                    Host.SetAxis(words[1], Number(words[2]));
                    break;
                case "wait":
                    // Host.Run advances the given number of seconds itself, so no extra frame
                    // follows.
                    Host.Run(Number(words[1]));
                    return "";
                case "show":
                    output = Show();
                    break;
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // A missing word raises IndexOutOfRangeException, a bad number FormatException, and an
            // unknown key name ArgumentException from Enum.Parse. Any other exception is not
            // caught here.
            return "usage: tap X Y | click NAME [N] | key NAME | axis NAME VALUE | wait SECONDS | show | quit\n";
        }
        // The output of click or show was built before this frame, so it shows the state before
        // the frame ran.
        Host.Frame();
        return output;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Presses the Nth active button whose object's name or text is name. One not interactable, or
    /// with its Image disabled, does not react.
    /// </summary>
    static string Click(string name, int n)
    {
        // A button matches on its object's name or on the text of any Text in it or its children.
        // N counts in the order FindObjectsOfType returns them.
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.gameObject.name == name || b.GetComponentsInChildren<Text>().Any(t => t.text == name)).ToArray();
        // N of zero or below is reported as missing too; the count is printed only when it is
        // above 1.
        if (n < 1 || n > buttons.Length)
            return "no button " + name + (n > 1 ? " " + n : "") + " on the screen\n";
        Button button = buttons[n - 1];
        Image image = button.GetComponent<Image>();
        // This greyed test is the same one Describe uses for "[greyed]", so show and click agree.
        if (!button.interactable || (image != null && !image.enabled))
            return name + " is greyed out\n";
        button.onClick.Invoke();
        return "";
    }

    /// <summary>
    /// The canvas as text, then the buildings and the camera.
    /// </summary>
    public static string Show()
    {
        var s = new StringBuilder();
        // Only root objects named "Canvas" are dumped, starting at depth 0.
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.name == "Canvas"))
            s.Append(Describe(root, 0));
        foreach (BuildingInstance b in UnityEngine.Object.FindObjectsOfType<BuildingInstance>())
        {
            Renderer model = b.GetComponentInChildren<Renderer>();
            // The model is the first Renderer under the building, and the tint is that renderer's
            // material name.
            s.AppendLine("building " + b.info.data.buildingName + " at " + b.position.X + "," + b.position.Y + " level " + b.level
                + (model == null ? "" : " model " + model.gameObject.name + (model.material == null ? "" : " tint " + model.material.name)));
        }
        foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
            s.AppendLine("camera at " + c.transform.position);
        return s.ToString();
    }

    /// <summary>
    /// One line an active object that shows something or holds something that does.
    /// </summary>
    static string Describe(Transform t, int depth)
    {
        // An inactive object hides its whole subtree, so hidden boards such as Info leave no
        // lines.
        if (!t.gameObject.activeSelf)
            return "";
        // Children are described first so that this node can be dropped when neither it nor
        // anything below it has something to show.
        string inner = string.Concat(t.Cast<Transform>().Select(c => Describe(c, depth + 1)));
        string parts = "";
        Text text = t.GetComponent<Text>();
        if (text != null)
            parts += ": " + text.text;
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite != null)
            parts += " <" + image.sprite.name + ">";
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
            parts += " " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        Button button = t.GetComponent<Button>();
        if (button != null)
            parts += !button.interactable || (image != null && !image.enabled) ? " [greyed]" : " [button]";
        if (t.GetComponent<GUIPopup>() != null)
            parts += " at (" + (int)t.position.x + ", " + (int)t.position.y + ")";
        if (t.GetComponent<FitAsChildrenWidth>() != null)
            parts += " width " + ((RectTransform)t).sizeDelta.x;
        if (parts == "" && inner == "")
            return "";
        // Indents two spaces per level; for example, a money label under HUD under Canvas prints
        // four spaces, then "Money: " and its text.
        return new string(' ', depth * 2) + t.gameObject.name + parts + "\n" + inner;
    }
}
