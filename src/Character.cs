/*
 * Moves the player character sideways. Move stores a speed factor and sets the Run animation flag,
 * and FixedUpdate turns that factor into horizontal velocity. Contact callbacks, chosen by the
 * names of scene objects, reload the level, finish and unlock the next level, or stop the
 * character at the start marker.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    float speed;
    Rigidbody2D m_Rigidbody2D;
    [SerializeField] private float m_MaxSpeed = 10f;
    Animator animator;

    void Awake()
    {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        animator = GetComponentInChildren<Animator>();
    }

    void FixedUpdate()
    {
        // Only x is driven and y keeps the body's current velocity, so gravity still acts; for
        // example, speed 0.5 with max 10 gives 5 units per second.
        m_Rigidbody2D.velocity = new Vector2(speed * m_MaxSpeed, m_Rigidbody2D.velocity.y);
    }

    public void Move(float speed)
    {
        // Zero or negative speed counts as stopped and clears the Run flag.
        if (speed > 0)
        {
            StartAnimation();
        }
        else
        {
            StopAnimation();
        }

        this.speed = speed;
    }

    void StartAnimation()
    {
        animator.SetBool("Run", true);
    }

    void StopAnimation()
    {
        animator.SetBool("Run", false);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "leftblock")
        {
            Move(0.5f);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "bottom")
        {
            Slide.instance.Clear();
        }
        else if (col.gameObject.name == "end")
        {
            MadLevelManager.MadLevelProfile.SetCompleted(Slide.instance.currentLevelName, true);
            if (MadLevelManager.MadLevel.HasNext(MadLevelManager.MadLevel.Type.Level))
            {
                MadLevelManager.MadLevelProfile.SetLocked(MadLevelManager.MadLevel.GetNextLevelName(MadLevelManager.MadLevel.Type.Level), false);
                LevelControl.NextLevel();
            }
            else
            {
                MadLevelManager.MadLevel.LoadNext();
            }

            LevelControl.ClearLevelData(Slide.instance.currentLevelName);
        }
        else if (col.gameObject.name == "begin")
        {
            // The begin marker stops the character unless the board is already solved, and it is
            // destroyed so it fires once.
            if (!Slide.instance.levelCompleted)
            {
                Move(0);
            }

            Destroy(col.gameObject);
        }
    }
}
