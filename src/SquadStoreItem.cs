/*
 * Shows one squad type with its name and its entry from DataInfo's NAME column, and marks
 * selection by turning the background blue (selected) or white.
 */
using UnityEngine;

public class SquadStoreItem : ZItem
{
    public UILabel lblTitle;
    public UISprite spriteBG;

    private bool isSelected = false;

    public void SetData(eSQUADTYPE squadInfo)
    {
        lblTitle.text = squadInfo.ToString()
             + ": " + DataInfo.SQUAD_TYPE_INFO[(int)squadInfo][(int)DataInfo.eDATA.NAME];
    }

    public void SetSelect(bool selected)
    {
        // Only an actual change of state touches the color.
        if (isSelected != selected)
        {
            isSelected = selected;

            if (isSelected == true)
            {
                spriteBG.color = Color.blue;
            }
            else
            {
                spriteBG.color = Color.white;
            }
        }
    }
}
