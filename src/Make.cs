/*
 * Every frame averages 256 spectrum bins from the audio listener, multiplies by 1000, and draws a
 * vertical debug line of that height from the origin.
 */
using UnityEngine;

public class Make : MonoBehaviour
{
    public Make()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float[] spectrum = new float[256];

        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Triangle);
        float level = 0;
        for (int i = 0; i < spectrum.Length; i++)
        {

            level += spectrum[i];   
        }
        level = level / 256f;
        level = level * 1000;
        Debug.DrawLine(Vector3.zero, new Vector3(0, level, 0));
    }
}
