using System;

public partial class DOTS_GameHandler
{
    private void DOTS_OnAnimTrigger(object sender, EventArgs e)
    {
    }

    private void DOTS_OnBulletHited(object sender, EventArgs e)
    {
    }

    private void DOTS_OnDead(object sender, EventArgs e)
    {
    }

    private void DOTS_OnBuildAttackTrigger(object sender, EventArgs e)
    {
    }
}
