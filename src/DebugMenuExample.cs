using UnityEngine;

public class DebugMenuExample : MonoBehaviour
{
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
    /// Bounds for the menu example's integer test value, from -100 to 100.
    /// </summary>
    const int kTestIntMin = -100;
    const int kTestIntMax = 100;
    const string kSceneLightName = "scene_light";
    const string kTeapotObjectName = "teapot";
    
    void Start()
    {
    }
    
    public static void TestMethod(string arg1, float arg2, int arg3)
    {
    }

    void InitializeMenuStructure(GUIDebugMenu debugMenu)
    {
    }
};
