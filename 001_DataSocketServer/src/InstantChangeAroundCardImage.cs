/*
 * Outside phase one, collects the grid cells around the last tapped card, skipping the card
 * itself, and asks listeners to give them that card's power.
 */
using UnityEngine;

public class InstantChangeAroundCardImage : InstantEffect {
    private const int NINE_GRID_ID_OFFSET_BEGIN = -1;
    private const int NINE_GRID_ID_OFFSET_END = 1;
    public bool strong;

    public override void Execute(HeroParam owner) {
        if (BattleData.Ins.InPhaseOne) {
            return;
        }
        UNOCardForTap self = ConditionHelper.LastTapCard;
        // IDs run five to a row: ID 7 is row 1, column 2, so the offsets cover rows 0-2 and
        // columns 1-3.
        int selfRow = self.ID / 5;
        int selfCol = self.ID % 5;
        UNOFitID fitId = new UNOFitID();
        for (int roffset = NINE_GRID_ID_OFFSET_BEGIN; roffset <= NINE_GRID_ID_OFFSET_END; roffset++) {
            for (int coffset = NINE_GRID_ID_OFFSET_BEGIN; coffset <= NINE_GRID_ID_OFFSET_END; coffset++) {
                if (IsSelf(roffset, coffset)) continue;
                fitId.AddByGrid(selfRow + roffset, selfCol + coffset);
            }
        }
        UNOTransPower trans = new UNOTransPower(self.UData.Power, strong);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.DO_SOMETHING_TO_PHASE_TWO_CARDS, fitId, trans);
    }

    private bool IsSelf(int row, int col) {
        return row == 0 && col == 0;
    }
}
