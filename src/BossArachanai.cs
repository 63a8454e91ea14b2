/*
 * Pawn-type boss whose two hair sprites, after each base depth update, sort one step behind the
 * head; for example, head 10 gives hair 9 and 9.
 */
using UnityEngine;

public class BossArachanai : Unit_W1_PAWN
{
    [SpriteEnum(typeof(eHEADSPRITE))]
    public SpriteRenderer[] headSprite;

    protected override void ZaxisControl()
    {
        base.ZaxisControl();

        headSprite[1].sortingOrder = headSprite[0].sortingOrder - 1;
        headSprite[2].sortingOrder = headSprite[1].sortingOrder;
    }

    enum eHEADSPRITE
    {
        HEAD,
        HAIR1,
        HAIR2,
        MAX
    }
}
