/*
 * Every frame, forces the RaycastCharacterController on the same object into IDLE and sets its
 * controllerActive to false while this component runs.
 */
using UnityEngine;

public class PositionLock : MonoBehaviour
{
    RaycastCharacterController m_HeroCharacter;
    void Start()
    {
        m_HeroCharacter = GetComponent<RaycastCharacterController>();
    }
    // Update is called once per frame
    void Update()
    {
        m_HeroCharacter.ForceSetCharacterState(CharacterState.IDLE);
        m_HeroCharacter.controllerActive = false;

    }
}
