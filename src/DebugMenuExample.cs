/*
 * Builds a sample debug menu on the scene's GUIDebugMenu and then shows it. Start finds the menu
 * and calls InitializeMenuStructure. That method adds root toolbar submenus through AddSubmenu,
 * and fills each one with entries. Every entry pairs a setter lambda, which writes a field or
 * scene object, with a getter lambda that reads it back, so the menu always shows the current
 * value. The Command entry passes each edit to OnTestCommandChanged. Once the text ends in ';',
 * that handler runs the command through DebugCommandExecutor and logs the result.
 */
using UnityEngine;

public class DebugMenuExample : MonoBehaviour
{
    /// <summary>
    /// These are the choices the Fruit entry edits. mTestFruit starts at Apple.
    /// </summary>
    enum eTestEnumeration
    {
        Apple,
        Orange,
        Banana,
        Pineapple,
        Watermelon,
        Blueberry
    }

    /// <summary>
    /// These are stored on the Integer entry's definition as its minimum and maximum values.
    /// </summary>
    const int kTestIntMin = -100;
    const int kTestIntMax = 100;
    /// <summary>
    /// GameObject.Find looks these names up. When an object is missing, its submenu is left out and
    /// nothing fails.
    /// </summary>
    const string kSceneLightName = "scene_light";
    const string kTeapotObjectName = "teapot";
    
    eTestEnumeration mTestFruit = eTestEnumeration.Apple;
    int mTestInt;
    // Typing the closing ';' in the menu's command field runs it through DebugCommandExecutor.
    string mTestCommand = typeof(DebugMenuExample).Assembly.GetName().Name + ":" + typeof(DebugMenuExample).FullName + "." + nameof(TestMethod) + ",hello,1.5,42";

    /// <summary>
    /// Fills the scene's debug menu and shows it.
    /// </summary>
    void Start()
    {
        // If the scene has no GUIDebugMenu, Start logs a warning and returns, so no menu is built.
        GUIDebugMenu debugMenu = FindObjectOfType<GUIDebugMenu>();
        if (null == debugMenu)
        {
            Debug.LogWarning("DebugMenuExample: no GUIDebugMenu in the scene");
            return;
        }

        // The structure is built before the menu is shown. SetVisible(true) adds one to the menu's
        // show count. A menu that was InitiallyVisible reaches a count of 2, so a single
        // SetVisible(false) will not hide it.
        InitializeMenuStructure(debugMenu);
        debugMenu.SetVisible(true);
    }
    
    /// <summary>
    /// It is public and static because DebugCommandExecutor only looks up static methods. Its
    /// string, float and int parameters are filled by String.Copy, float.Parse and int.Parse.
    /// </summary>
    public static void TestMethod(string arg1, float arg2, int arg3)
    {
        Debug.Log(string.Format("TestMethod({0}, {1}, {2})", arg1, arg2, arg3));
    }

    /// <summary>
    /// Toolbar "Example" (the fruit, the integer, the command running TestMethod), then "Scene Light"
    /// and "Teapot" for the scene objects of those names that exist.
    /// </summary>
    void InitializeMenuStructure(GUIDebugMenu debugMenu)
    {
        GUIDebugMenuEntrySubmenu example = AddSubmenu(debugMenu, "Example");
        // The setter casts the boxed value back to the enum. The getter reads the field each time
        // it is asked.
        example.AddEntry(new GUIDebugMenuEntryValueType<eTestEnumeration>(GUIDebugMenuItemDefinition.CreateForObject("Fruit", debugMenu, example, value => mTestFruit = (eTestEnumeration)value, entry => mTestFruit)));

        GUIDebugMenuItemDefinition intDefinition = GUIDebugMenuItemDefinition.CreateForObject("Integer", debugMenu, example, value => mTestInt = (int)value, entry => mTestInt);
        // Minimum and maximum are stored as objects on the definition and read back through the
        // entry's GetMinimumValue and GetMaximumValue.
        intDefinition.minimumValue = kTestIntMin;
        intDefinition.maximumValue = kTestIntMax;
        example.AddEntry(new GUIDebugMenuEntryValueType<int>(intDefinition));
        // Each change to this text entry goes to OnTestCommandChanged rather than straight to a
        // field.
        example.AddEntry(new GUIDebugMenuEntryValueType<string>(GUIDebugMenuItemDefinition.CreateForObject("Command", debugMenu, example, OnTestCommandChanged, entry => mTestCommand)));

        GameObject lightObject = GameObject.Find(kSceneLightName);
        // The Light is looked up only when the object exists. The lambdas capture sceneLight, so
        // its entries act on that Light directly.
        Light sceneLight = null != lightObject ? lightObject.GetComponent<Light>() : null;
        if (null != sceneLight)
        {
            GUIDebugMenuEntrySubmenu lightMenu = AddSubmenu(debugMenu, "Scene Light");
            lightMenu.AddEntry(new GUIDebugMenuEntryValueType<bool>(GUIDebugMenuItemDefinition.CreateForObject("Enabled", debugMenu, lightMenu, value => sceneLight.enabled = (bool)value, entry => sceneLight.enabled)));
            lightMenu.AddEntry(GUIDebugMenuEntryColor.Create("Color", debugMenu, lightMenu, value => sceneLight.color = (Color)value, entry => sceneLight.color));
        }

        GameObject teapot = GameObject.Find(kTeapotObjectName);
        if (null != teapot)
        {
            GUIDebugMenuEntrySubmenu teapotMenu = AddSubmenu(debugMenu, "Teapot");
            // The renderer is optional. Without one, the Teapot submenu has only its Visible
            // entry.
            Renderer teapotRenderer = teapot.GetComponent<Renderer>();
            // GameObject.Find only finds active objects. Once captured, though, the teapot
            // reference keeps working after Visible turns the object off, so it can be turned back
            // on.
            teapotMenu.AddEntry(new GUIDebugMenuEntryValueType<bool>(GUIDebugMenuItemDefinition.CreateForObject("Visible", debugMenu, teapotMenu, value => teapot.SetActive((bool)value), entry => teapot.activeSelf)));
            if (null != teapotRenderer)
            {
                teapotMenu.AddEntry(GUIDebugMenuEntryColor32.Create("Color", debugMenu, teapotMenu, value => teapotRenderer.material.color = (Color32)value, entry => (Color32)teapotRenderer.material.color));
            }
        }
    }

    static GUIDebugMenuEntrySubmenu AddSubmenu(GUIDebugMenu debugMenu, string label)
    {
        // The submenu's parent item is the root. Its toolbar button appears in the order in which
        // AddSubmenu is called.
        GUIDebugMenuEntrySubmenu submenu = new GUIDebugMenuEntrySubmenu(GUIDebugMenuItemDefinition.CreateForSubmenu(label, debugMenu, debugMenu.GetRootMenu()));
        debugMenu.AddMenu(debugMenu.GetRootMenu(), submenu);
        return submenu;
    }

    void OnTestCommandChanged(object value)
    {
        // The text is stored before it is tested, so a half-typed command stays in the field.
        mTestCommand = (string)value;
        if (DebugCommandExecutor.CommandStringTerminated(mTestCommand))
        {
            int resultCode;
            // Example: with ';' added to the default command, the text splits into the method path
            // plus hello, 1.5 and 42. TestMethod(string, float, int) is the overload that matches,
            // and it logs "TestMethod(hello, 1.5, 42)". Because the method returns void, the log
            // line reads "-> " followed by an empty result and code 0. A command that cannot run
            // logs code -1.
            object result = DebugCommandExecutor.Execute(mTestCommand, out resultCode);
            Debug.Log(string.Format("Command {0} -> {1} (code {2})", mTestCommand, result, resultCode));
        }
    }
};
