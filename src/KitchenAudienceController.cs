/*
 * Plays one of three inspector-assigned audience sound triggers, one public method per reaction;
 * none of the triggers is null-checked, so each must be assigned.
 */
using UnityEngine;
using Audio;

public class KitchenAudienceController : MonoBehaviour
{
    [SerializeField]
    PlaySoundTrigger positiveReactionSoundTrigger;
    [SerializeField]
    PlaySoundTrigger neutralReactionSoundTrigger;
    [SerializeField]
    PlaySoundTrigger negativeReactionSoundTrigger;

    private PlaySoundTrigger PositiveReactionSoundTrigger => positiveReactionSoundTrigger;
    private PlaySoundTrigger NeutralReactionSoundTrigger => neutralReactionSoundTrigger;
    private PlaySoundTrigger NegativeReactionSoundTrigger => negativeReactionSoundTrigger;

    public void TriggerPositiveReaction()
    {
        PositiveReactionSoundTrigger.Play();
    }

    public void TriggerNeutralReaction()
    {
        NeutralReactionSoundTrigger.Play();
    }

    public void TriggerNegativeReaction()
    {
        NegativeReactionSoundTrigger.Play();
    }
}
