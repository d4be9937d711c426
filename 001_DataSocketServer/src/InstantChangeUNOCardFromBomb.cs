/*
 * Assigns one prepared UNOChange to each exploded card that passes the color filter, the image
 * filter and a per-card percent roll. MakeChange first builds the change from the color and image
 * flags. Then selfColor is taken from the owner's faith for the SAME_FAITH filter. The shared
 * changeOnce field carries the change into the loop and is dropped afterwards.
 */
using System;
using UnityEngine;

public class InstantChangeUNOCardFromBomb : InstantEffect {
    public BombColorCondition colorCondition;
    public BombImageCondition imageCondition;
    public int eachCardPercent;
    public bool beStrong;
    public bool doColor;
    public bool fourColor;
    public FaithSelector targetColor;
    public bool doImage;
    public UNOPower targetImage;

    private UNOColor selfColor;
    /// <summary>
    /// Every chosen card receives this same instance, not a copy per card.
    /// </summary>
    private UNOChange changeOnce;

    public override void Execute(HeroParam owner) {
        MakeChange(owner);
        selfColor = Define.FaithToColor(owner.Faith);
        foreach (UNOCardForTap fortap in ConditionHelper.ExplodeUNOs) {
            if (IsColorFit(fortap.UData.UColor)) {
                if (IsImageFit(fortap.UData.Power)) {
                    if (IsChanceFit()) {
                        fortap.ChangeOnce = changeOnce;
                    }
                }
            }
        }
        changeOnce = null;
    }

    private void MakeChange(HeroParam owner) {
        changeOnce = new UNOChange(beStrong);
        // With doColor set, fourColor picks FOUR; otherwise targetColor maps the owner's faith and
        // that faith is turned into a color. Without doImage, SetPower isn't called.
        if (doColor) {
            if (fourColor) {
                changeOnce.SetColor(UNOColor.FOUR);
            }
            else {
                UNOColor toColor = Define.FaithToColor(targetColor.GetFaith(owner.Faith));
                changeOnce.SetColor(toColor);
            }
        }
        if (doImage) {
            changeOnce.SetPower(targetImage);
        }
    }

    /// <summary>
    /// Range on ints yields 0-99, so eachCardPercent 30 passes 30 of 100 values; 0 never passes and
    /// 100 or more always does.
    /// </summary>
    private bool IsChanceFit() {
        int weighting = UnityEngine.Random.Range(0, 100);
        return weighting < eachCardPercent;
    }

    /// <summary>
    /// A FOUR card passes every listed filter, and NONE passes every color.
    /// </summary>
    private bool IsColorFit(UNOColor uColor) {
        switch (colorCondition) {
            case BombColorCondition.NONE:
                return true;
            case BombColorCondition.SAME_FAITH:
                return (uColor == UNOColor.FOUR || uColor == selfColor);
            case BombColorCondition.RED:
                return (uColor == UNOColor.FOUR || uColor == UNOColor.RED);
            case BombColorCondition.BLUE:
                return (uColor == UNOColor.FOUR || uColor == UNOColor.BLUE);
            case BombColorCondition.GREEN:
                return (uColor == UNOColor.FOUR || uColor == UNOColor.GREEN);
            case BombColorCondition.FOUR:
                return (uColor == UNOColor.FOUR);
            default:
                return false;
        }
    }

    /// <summary>
    /// NONE passes every image; each other listed filter needs its exact power, and unlisted
    /// filters pass nothing.
    /// </summary>
    private bool IsImageFit(UNOPower image) {
        switch (imageCondition) {
            case BombImageCondition.NONE:
                return true;
            case BombImageCondition.SWORD:
                return image == UNOPower.UNO_SWORD;
            case BombImageCondition.GIFT:
                return image == UNOPower.UNO_GIFT;
            case BombImageCondition.CLOCK:
                return image == UNOPower.UNO_CLOCK;
            case BombImageCondition.HEART:
                return image == UNOPower.UNO_HEART;
            default:
                return false;
        }
    }

}
