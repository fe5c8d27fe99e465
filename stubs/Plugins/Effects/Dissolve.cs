// Stand-in for the Basic Dissolve effect package: Dissolve (runs the dissolve over time, then hides the object).
using UnityEngine;

public class Dissolve : MonoBehaviour
{
    public Shader dissolveShader;
    public Texture2D dissolvePattern;
    public Color dissolveEmissionColor;
    public float dissolveSpeed = 0.3f;
    public float dissolveThickness = 0.01f;
    public float dissolvePower = 1f;
    private float sliceAmount;
    private bool running;

    // The power falls from 0.65 as the slice grows with dissolveSpeed; below 0.2 the object is
    // deactivated (it may be a pooled fragment, so it is not destroyed).
    public void DissolveIt()
    {
        sliceAmount = 0f;
        dissolvePower = 0.65f;
        running = true;
    }

    void Update()
    {
        if (!running) return;
        sliceAmount -= Time.deltaTime * dissolveSpeed;
        dissolvePower = 0.65f + Mathf.Sin(0.9f) * sliceAmount;
        if (dissolvePower >= 0.2f) return;
        running = false;
        gameObject.SetActive(false);
    }

    void OnDisable() { running = false; }
}
