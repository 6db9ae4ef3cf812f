/*
 * Drives an in-level tutorial as an integer state machine fed each frame by the player's height
 * and rotation. Level start and game over reset the state to -1. A camera restart sets it to 0,
 * hides every hint and restores full player speed. Each stage shows a hint once the player passes
 * a height, slows the player, then waits at least two seconds and for a target rotation before
 * hiding the hint and restoring speed. State 6 is terminal: Update matches no branch there.
 */
using Core.Localisation;
using Core.Utils;
using TMPro;
using TwoBallsServerObject;
using UnityEngine;

public class Tutorial : BaseBehaviour
{
    private enum TutStage 
    {
        THUMBS,
        LINE_UP,
        SIDES,
        COLOUR_MATCH,
    }


    public Level m_level;
    /// <summary>
    /// Factor passed to SetTutorialSpeedReduce while a hint is up; passing 1 restores normal speed.
    /// </summary>
    public float m_tutorialReduceSpeed;
    public float m_moveDistanceTriggerTutorial0;
    public float m_moveDistanceTriggerTutorialHideTutorial0;
    public float m_moveDistanceTriggerTutorial1;
    public float m_moveDistanceTriggerTutorial2;
    public float m_moveDistanceTriggerTutorial3;
    public GameObject m_tutorialTapping;
    public GameObject m_tutorial1;
    public GameObject m_tutorial2;
    public GameObject m_tutorial3;
    /// <summary>
    /// Vertical offset from the player at which the tapping hint is placed.
    /// </summary>
    public float m_tappingTutorialOffset;
    public SpriteRenderer[] m_spritesToColorBlue;
    public SpriteRenderer[] m_spritesToColorRed;
    /// <summary>
    /// SetText writes indices 0 to 3, so this array needs at least four entries.
    /// </summary>
    public TextMeshPro[] m_textMesh;
    /// <summary>
    /// -1 waits for the first height trigger, 0 to 5 are the stages, and 6 is done.
    /// </summary>
    private int m_tutState;
    /// <summary>
    /// Reset when each hint appears, so the two-second waits count from that moment.
    /// </summary>
    private float m_stateTimer;


    protected override void Awake()
    {
        base.Awake();
        // These are static events, so OnDestroy must remove the same handlers or they would still
        // run after this object is gone.
        GameEvents.LevelStarted += HandleLevelStarted;
        GameEvents.GameOver += HandleGameOver;
        GameEvents.CameraRestarted += HandleCameraRestarted;

        SetText();
    }

    private void SetText()
    {
        m_textMesh[0].text = TextManager.Get("Tutorial.Stage1");
        m_textMesh[1].text = TextManager.Get("Tutorial.Stage2");
        m_textMesh[2].text = TextManager.Get("Tutorial.Stage3");
        m_textMesh[3].text = TextManager.Get("Tutorial.Stage4");

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameEvents.LevelStarted -= HandleLevelStarted;
        GameEvents.GameOver -= HandleGameOver;
        GameEvents.CameraRestarted -= HandleCameraRestarted;
    }

    private void HandleLevelStarted()
    {
        m_tutState = -1;
    }

    private void HandleGameOver()
    {
        m_tutState = -1;
    }

    private void HandleCameraRestarted()
    {
        // State 0 skips the -1 trigger, so the tapping hint stays hidden until a new level start
        // or game over returns the state to -1.
        m_tutState = 0;
        m_stateTimer = 0;

        m_tutorialTapping.SetActive(false);
        m_tutorial1.SetActive(false);
        m_tutorial2.SetActive(false);
        m_tutorial3.SetActive(false);

        PlayerRotator player = LevelManager.Instance.GetPlayer();
        player.SetTutorialSpeedReduce(1);
    }

    protected override void Update() 
    {
        base.Update();

        PlayerRotator player = LevelManager.Instance.GetPlayer();
        // Without a player no state advances, but the timer is not advanced either.
        if(player != null)
        {
            float currentRotation = Mathf.Abs(player.GetRotation()) % 180;
            m_stateTimer += Time.deltaTime;
            Vector3 currentPos = player.GetRotatorPosition();
            if(m_tutState == -1 && currentPos.y > m_moveDistanceTriggerTutorial0)
            {
                m_tutorialTapping.SetActive(true);
                Vector3 newPos = currentPos;
                newPos.y += m_tappingTutorialOffset;
                m_tutorialTapping.transform.position = newPos;
                m_tutState = 0;
            }
            else if(m_tutState == 0)
            {
                Vector3 newPos = currentPos;
                newPos.y += m_tappingTutorialOffset;
                m_tutorialTapping.transform.position = newPos;

                // The hide height and the stage-1 height are checked separately, so one frame can
                // both hide the tapping hint and open stage 1.
                if (currentPos.y > m_moveDistanceTriggerTutorialHideTutorial0)
                {
                    m_tutorialTapping.SetActive(false);
                }
                if (currentPos.y > m_moveDistanceTriggerTutorial1)
                {
                    m_stateTimer = 0;
                    m_tutorial1.SetActive(true);
                    player.SetTutorialSpeedReduce(m_tutorialReduceSpeed);
                    m_tutState = 1;
                }
            }
            else if(m_tutState == 1)
            {
                if(m_stateTimer > 2)
                {
                    // Passes when the rotation is within 10 degrees of 90 modulo 180: for example,
                    // 85 becomes 175, which is above 170.
                    float rot = (player.GetRotation() + 90) % 180;
                    if ((rot < 10 || rot > (180 - 10)))
                    {
                        m_tutState = 2;
                        m_tutorial1.SetActive(false);
                        player.SetTutorialSpeedReduce(1);
                    }
                }
            }
            else if (m_tutState == 2)
            {
                if (currentPos.y > m_moveDistanceTriggerTutorial2)
                {
                    m_stateTimer = 0;
                    m_tutorial2.SetActive(true);
                    player.SetTutorialSpeedReduce(m_tutorialReduceSpeed);
                    m_tutState = 3;
                }
            }
            else if (m_tutState == 3)
            {
                if (m_stateTimer > 2)
                {
                    currentRotation = Mathf.Abs(player.GetRotation()) % 180;
                    // Passes when the absolute rotation is within 10 degrees of 0 or 180: for
                    // example, 365 gives 5.
                    if ((currentRotation  < 10 || currentRotation > (180 - 10)))
                    {
                        m_tutState = 4;
                        m_tutorial2.SetActive(false);
                        player.SetTutorialSpeedReduce(1);
                    }
                }
            }
            else if (m_tutState == 4)
            {
                if (currentPos.y > m_moveDistanceTriggerTutorial3)
                {
                    m_stateTimer = 0;
                    m_tutorial3.SetActive(true);

                    player.SetTutorialSpeedReduce(m_tutorialReduceSpeed);
                    m_tutState = 5;
                }
            }
            else if (m_tutState == 5)
            {
                if (m_stateTimer > 2)
                {
                    // Passes when the absolute rotation modulo 360 lies strictly between 150 and
                    // 210: for example, 200 passes and 90 does not.
                    currentRotation = Mathf.Abs(player.GetRotation()) % 360;
                    if ((currentRotation < 180 + 30 && currentRotation > (180 - 30)))
                    {
                        m_tutState = 6;
                        m_tutorial3.SetActive(false);
                        player.SetTutorialSpeedReduce(1);
                    }
                }
            }
        }

    }



}
