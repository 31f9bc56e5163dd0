/*
 * A switch that fetches the MiniBossIntroduction on its object at start; switching it on performs
 * no action.
 */
using UnityEngine;

public class IntroductionSwitch : Switch
{
    private MiniBossIntroduction m_Introduction;

    protected override void DoStart()
    {
        m_Introduction = GetComponent<MiniBossIntroduction>();
    }

    protected override void DoSwitchOn()
    {
    }
}
