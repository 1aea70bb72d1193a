/*
 * A coin sprite that falls under gravity 1000 and flags itself obsolete once it drops below the
 * screen's bottom edge.
 */
using UnityEngine;

public class Coin : GravitySprite
{
    private float _waggleProgress;

    public bool obsolete;

    public Coin() : base("Powerup_Score") {
        gravity = 1000f;
    }

    public override void Update (float time)
    {
        base.Update (time);

        if (y < -Futile.screen.halfHeight) {
            obsolete = true;
        }

    }
}
