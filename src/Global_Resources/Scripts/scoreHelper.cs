/*
 * Maps a combo count to the colour and font size of its score text; both grow with the combo and
 * stop at a fixed top value.
 */
using UnityEngine;

public class ScoreHelper {

    public static Color GetColor(int combo) {
        // Combos below 3, including zero or negative ones, give white at alpha 76/255; every combo
        // of 6 or more shares one yellow.
        if (combo < 3) {
            return new Color(255.0f/255, 255.0f/255, 255.0f/255, 76.0f/255);
        } else if (combo == 3) {
            return new Color(255.0f/255, 114/255.0f, 10/255.0f);
        } else if (combo == 4) {
            return new Color(255/255.0f, 162/255.0f, 31/255.0f);
        } else if (combo == 5) {
            return new Color(255/255.0f, 202/255.0f, 59/255.0f);
        } else {
            return new Color(255/255.0f, 234/255.0f, 59/255.0f);
        }
    }

    public static int GetFontSize(int combo) {
        // Size rises by 10 per combo, from 80 below 3 to 130 at 7 and above.
        if (combo < 3) {
            return 80;
        } else if (combo == 3) {
            return 90;
        } else if (combo == 4) {
            return 100;
        } else if (combo == 5) {
            return 110;
        } else if (combo == 6) {
            return 120;
        } else {
            return 130;
        }
    }
}
