/*
 * Models a door-like object with Closed, Open and Locked states that decide what the player says
 * and what the Animator shows. OpenClose and Unlock can walk the player to the focused object
 * first, then start IOpen or IUnlock. These coroutines wait until the player stops walking and the
 * game is not busy, then change state, speak, call SyncWithAnimator and clear CUTSCENE. Examine
 * picks its line from the container contents, per-state custom text or the sibling Examinable. An
 * InteractiveObject is required on the same object, and Examinable must be present for default
 * examining.
 */
using UnityEngine;
using System.Collections;
using VELRALIX;

[RequireComponent(typeof(InteractiveObject))]

public class VELRALIX_Openable : MonoBehaviour
{
	public enum DoorStates{Closed,Open,Locked};

    Examinable m_examinable;
    InteractiveObject m_IObject;
	public DoorStates state;
    public bool movePlayerBeforeOpen;
    
    [Tooltip("Only used when state == Locked. When this ITem  is used against this openable object it will go from state locked to closed.")]
	public bool animatePlayer;
    public Animator playerAnimator;
	public string playerAnimationParameter;

    [Tooltip("Check this if the object should be animated when opened/closed.")]
    public bool animated;
    
    [Tooltip("If animated set to true, this should point to the 	object's animator. \n Animator should have a parameter 'Open' which will listen to this module open/closed state.")]
    public Animator animator;

	/// <summary>
	/// SyncWithAnimator sets the bool under each of these three names, true only for the one that
	/// matches the current state.
	/// </summary>
	public string animatorOpenParameter;
	public string animatorClosedParameter;
	public string animatorLockedParameter;

	public bool useOpenablesDefaults;

	[Tooltip("Text the player will say after trying to open the locked object. Leave Empty for defaults")]
	public string lockedText;

    [Tooltip("Text the player will say after succesfully unlock the object")]
	public string unlockText;
	
	[Tooltip("Overrides examination text and use a custom text. \n useful when you want to display a different text when the object is open or closed.\n leave empty to play default text")]
	public string closedText;
	
	[Tooltip("Overrides examination text and use a custom text. \n useful when you want to display a different text when the object is open or closed. \n leave empty to play default text")]
	public string openText;

    void Awake()
    {
        m_examinable = GetComponent<Examinable>();
        m_IObject = GetComponent<InteractiveObject>();
    }

    void Start()
    {
        // Called in Start so the Animator matches the serialized initial state.
        SyncWithAnimator();
    }

	public void Examine()
	{
        // The container branch also needs a VELRALIX_OpenableContainer component when
        // m_IObject.container is true.
        if (m_IObject.container && GetComponent<VELRALIX_OpenableContainer>().AutoExamineItems && state == DoorStates.Open)
        {
            VELRALIX_Player.ii.Say(GetComponent<VELRALIX_OpenableContainer>().autoExamineItems());
        }
		else if(closedText != string.Empty && state == DoorStates.Closed )
		{
			VELRALIX_Player.ii.Say(GetCustomExaminationText());
		}
		else if(openText != string.Empty && state == DoorStates.Open)
		{
			VELRALIX_Player.ii.Say(GetCustomExaminationText());
		}
		else
		{
            // Reached when no custom text applies, which includes every examine while Locked.
            // LinearThenLastText makes the same ExamineLinear call as LinearText.
            switch(m_examinable.examineBehaviour)
			{
                case Examinable.examineType.LinearText:
                    VELRALIX_Player.ii.Say(m_examinable.ExamineLinear());
				    break;
                case Examinable.examineType.LinearThenLastText:
                    VELRALIX_Player.ii.Say(m_examinable.ExamineLinear());
				    break;
                case Examinable.examineType.LinearThenRandomText:
                    VELRALIX_Player.ii.Say(m_examinable.ExamineLinearThenRandom());
				    break;
                case Examinable.examineType.RandomText:
                    VELRALIX_Player.ii.Say(m_examinable.ExamineRandom());
				    break;
			}
		}
	}
	/// <summary>
	/// Returns closedText or openText according to state, and an empty string when Locked. It is
	/// virtual so subclasses can supply other text.
	/// </summary>
	public virtual string GetCustomExaminationText()
	{
		string text = string.Empty;
		switch(state)
		{
			case DoorStates.Closed:
				text = closedText;
			break;
			case DoorStates.Open:
				text = openText;
			break;
		}
		return text;
	}
	
	public void OpenClose()
	{
        // A child cutscene that has not run and has the Open trigger replaces the whole open
        // action, including the Open event.
        if (GetComponentInChildren<Cutscene>() != null)
        {
            Cutscene cutscene = GetComponentInChildren<Cutscene>();
            if (!cutscene.HasRunOnce() && cutscene.triggerModule == VELRALIX.Cutscenes.TriggerModulesList.Open)
            {
                cutscene.Begin();
                return;
            }
        }
        if (movePlayerBeforeOpen)
        {
            VELRALIX_GameState.ii.CUTSCENE = true;
            StartCoroutine(VELRALIX_Player.ii.MoveTo(VELRALIX_Player.ii.FocusedObject.transform.position, VELRALIX_PlayerMovement.ii.movementSpeed));
        }
        // IOpen is started by name, so renaming it requires changing this string. The Open event
        // below is posted at once, before the coroutine has changed state.
        StartCoroutine("IOpen");
        m_IObject.PostEvent(ActorActions.Open);
	}

    public IEnumerator IOpen()
    {
        print("Opening");
        // Polls every 0.1 seconds. This is what makes the state change wait for the MoveTo started
        // in OpenClose.
        while (VELRALIX_Player.ii.WALKING || VELRALIX_GameState.ii.BUSY)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Locked keeps its state and only speaks; Closed and Open swap with each other.
        if (state == DoorStates.Locked)
        {
            if (lockedText != string.Empty)
            {
                VELRALIX_Player.ii.Say(lockedText);
            }
            else
            {
                VELRALIX_Player.ii.Say(VELRALIX_Defaults.ii.GetLockedDefaults());
            }
        }
        else if (state == DoorStates.Closed)
        {
            state = DoorStates.Open;
        }
        else if (state == DoorStates.Open)
        {
            state = DoorStates.Closed;
        }
        SyncWithAnimator();
        // Cleared even when movePlayerBeforeOpen was false and CUTSCENE was never set here.
        VELRALIX_GameState.ii.CUTSCENE = false;
    }
	public void Unlock()
	{
        if (movePlayerBeforeOpen)
        {
            VELRALIX_GameState.ii.CUTSCENE = true;
            StartCoroutine(VELRALIX_Player.ii.MoveTo(VELRALIX_Player.ii.FocusedObject.transform.position, VELRALIX_PlayerMovement.ii.movementSpeed));
        }
        StartCoroutine("IUnlock");
	}

    public IEnumerator IUnlock()
    {
        while (VELRALIX_Player.ii.WALKING || VELRALIX_GameState.ii.BUSY)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Locked becomes Closed, not Open, so a further OpenClose is needed to open the object.
        if (state == DoorStates.Locked)
        {
            state = DoorStates.Closed;
            if (unlockText != string.Empty)
            {
                VELRALIX_Player.ii.Say(unlockText);
            }
            else
            {
                VELRALIX_Player.ii.Say(VELRALIX_Defaults.ii.GetUnlockDefaults());
            }
        }
        else
        {
            VELRALIX_Player.ii.Say("It's not locked");
        }
        SyncWithAnimator();
        VELRALIX_GameState.ii.CUTSCENE = false;
    }
    public void SyncWithAnimator()
    {
        if (animated)
        {
            // Exactly one of the three bools ends up true. With animated off the Animator is never
            // touched, and animator must be assigned when it is on.
            animator.SetBool(animatorOpenParameter, DoorStateToBool(DoorStates.Open));
            animator.SetBool(animatorClosedParameter, DoorStateToBool(DoorStates.Closed));
            animator.SetBool(animatorLockedParameter, DoorStateToBool(DoorStates.Locked));
        }

    }

    bool DoorStateToBool(DoorStates _state)
    {
        if (_state == state)
            return true;
        else return false;
    }
}
