/*
 * Holds one arena award row: coin, gold and score roots with their labels, plus two item slots,
 * each with a root, a label and an item icon.
 */
using UnityEngine;

public class ArenaAwardScript : MonoBehaviour
{
	public GameObject CoinObj;
    public UILabel CoinLab;
    public GameObject GoldObj;
    public UILabel GoldLab;
    public GameObject ScoreObj;
    public UILabel ScoreLab;
    public GameObject Item0Obj;
    public UILabel Item0Lab;
    public ItemIconScript Item0;
    public GameObject Item1Obj;
    public UILabel Item1Lab;
    public ItemIconScript Item1;
}
