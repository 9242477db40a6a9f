/*
 * Plays the intro cutscene as three animator states named "1", "2" and "3", advanced by a tap or a
 * per-step timeout. The skip button loads Tutorial1 at once. NextStep either jumps forward inside
 * the current clip or, once the clip has finished, moves to the next state, and after the third
 * state it loads the game. The remaining parameterless methods play sounds, change the text or
 * shake the camera.
 */
using UnityEngine;

public class Story : MonoBehaviour
{
    Animator anim;
    [SerializeField]
    LanguageText textIntro;
    [SerializeField] GameObject buttonSkip;
    string key = "story";
    int stepAnim = 1;
    float time;
    /// <summary>
    /// Checkpoints in seconds inside state 2 that taps jump between. Jumping to the last one
    /// switches the text to story2.
    /// </summary>
    float[] timeStep2 = {3.15f,5.25f,6.07f};
    int indexStep2;
    /// <summary>
    /// Timeout in seconds for each step, indexed by stepAnim - 1.
    /// </summary>
    float[] timeDelay = {8,8,10};
    [SerializeField] G_Camera cameraView;

    void Awake(){
        anim = GetComponent<Animator>();
    }

    void Start(){
        OnButton button = OnButton.CreateButtonControl();
        button.onUpOver += OnUpOver;
        textIntro.SetKey(key + "1");
        AudioManager.ChangeAudioBackgroundStatic("SoundIntro1");
    } 

    void OnUpOver(GameObject button){
        if(button == buttonSkip) PlayGame();
    }

    void Update(){
        if(IsTouchScreen() || time > timeDelay[stepAnim-1]) {
            time = 0;
            NextStep();
        }
        time+= Time.deltaTime;
    }

    bool IsTouchScreen(){
        return Input.GetMouseButtonDown(0);
    }

    void NextStep(){
    AnimatorClipInfo[] clipsInfo = anim.GetCurrentAnimatorClipInfo(0);
    float timeNow = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
    // normalizedTime times the clip length gives the seconds elapsed in the clip.
    timeNow = clipsInfo[0].clip.length * timeNow;
    float duration = clipsInfo[0].clip.length;
        if(timeNow < duration){
            // Checkpoints already passed are skipped. A tap at 4.0 seconds moves past 3.15 and
            // jumps to 5.25, and a tap at 5.5 seconds then jumps to 6.07 and sets story2. Outside
            // state 2, Play is called with the clip length as the normalized time.
            if(stepAnim == 2 && indexStep2 <3){
                while(indexStep2<3 && timeNow > timeStep2[indexStep2]) indexStep2++;
                if(indexStep2 < 3) {
                    if(indexStep2 == 2) textIntro.SetKey(key + "2");
                    anim.PlayInFixedTime(stepAnim.ToString(),0,timeStep2[indexStep2]);
                    indexStep2++;
                }
              } else 
                anim.Play(stepAnim.ToString(),0,duration);
        } else {
            // Reached only once the clip is done: steps 1 and 2 advance to the next state, and
            // step 3 loads the game.
            if(stepAnim <3 ) {
                stepAnim++;
                if(stepAnim == 3) textIntro.SetKey(key + "3");
                anim.Play(stepAnim.ToString());
              } else PlayGame();
        }
    }

    void PlayGame(){
        LoadingFade.LoadScene("Tutorial1");
    }

    void WormApear(){
        textIntro.SetKey(key+"2");
        AudioManager.ChangeAudioBackgroundStatic("SoundIntro2");
        AudioManager.PlayStatic("MonsterApear");
        AudioManager.PlayStatic("MonsterApear2");
    }

    void OldManScare(){
        AudioManager.PlayStatic("OldManScare");
    }

    void Dig(){
        AudioManager.PlayStatic("Dig");
    }

    void RungCam(){
        cameraView.Vibrate(1,.5f,0,null);
    }

    void ArrowApear(){
        AudioManager.PlayStatic("ArrowStory");
    }
}
