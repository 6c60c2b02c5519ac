/*
 * Tutorial content described as a sequence of actions. Each action names a selectable, lists the
 * string IDs of its text, gives an end animator trigger and says whether it waits for a click.
 * Hiding detaches and destroys the object, so each display needs a fresh instance.
 */
using System;
using UnityCustom.Localization;
using UnityEngine;
using UnityEngine.UI;

public class REMenuTutorialContent : REITutorialContent 
{
    /****  Nested Classes  ****/
    public delegate void OnSelectableClickedDelegate();

    [Serializable]
    public struct SequenceAction
    {
        public string m_endAnimatorTrigger;

        public string m_selectableName;
        /// <summary>
        /// Not saved with the asset; m_selectableName is the serialized field for this action's
        /// selectable.
        /// </summary>
        [NonSerialized]
        public Selectable m_foundSelectable;
        [NonSerialized]
        public OnSelectableClickedDelegate m_onSelectableClicked;

        [StringID]
        public int[] m_textIds;

        public bool m_waitForClickToCompleteAction;
    }

    /****  Public Members  ****/
    public RuntimeAnimatorController m_animatorController;

    [Header("General")]
    public SequenceAction[] m_sequenceActions;

    public int[] m_mustHavePlayedBefore;

    [NonSerialized]
    public int m_tutoId;

    public string m_selectablesTag = "TutorialSelectable";


    void OnDestroy()
    {
        m_sequenceActions = null;
        m_animatorController = null;
        m_mustHavePlayedBefore = null;
    }

    public override void OnHide()
    {
        // Detaching first removes the object from its parent at once, because Destroy only takes
        // effect at the end of the frame.
        transform.parent = null;
        Destroy(gameObject);
    }
}
