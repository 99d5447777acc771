/*
 * Shows a gem pile's count on a TextMesh, underlining 6 and 9, and hides the whole pile when the
 * count is 0; removeLabel blanks the text for copies.
 */
using DG.Tweening;
using UnityEngine;

public class ViewMasterGem : MonoBehaviour 
{
    public TextMesh NumbersGemsLabel;
    public GameObject Underscore;

    public void setNumberGems(int num)
    {
        NumbersGemsLabel.text = num.ToString();
        Underscore.SetActive(num == 6 || num == 9);
        if (num == 0)
            deactivate();
    }

    public void removeLabel()
    {
        NumbersGemsLabel.text = string.Empty;
        Underscore.SetActive(false);
    }

    public void deactivate()
    {
        NumbersGemsLabel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
