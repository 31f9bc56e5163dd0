/*
 * On start, resets the character's state in GameData for the controller on this object, then
 * unlocks nine abilities for that controller one by one. The reset runs first, so the unlocks are
 * applied on top of the reset state.
 */
using UnityEngine;

public class PlayerAbilityManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        NewRaycastCharacterController _controller = GetComponent<NewRaycastCharacterController>();

        GameData.Instance.ResetCharacter(_controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_Balloon, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_Climb, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_Crouch, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_Jump, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_JumpOffEnemy, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_LedgeHang, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_PushPull, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_Run, _controller);
        GameData.Instance.UnlockAbility(GameData.Ability.e_SlopeSlide, _controller);
    }
}
