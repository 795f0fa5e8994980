/*
 * Holds two listeners, three sprites, four labels and a UITexture. Some field names here leave off
 * the type suffix that most of these holders use.
 */
using UnityEngine;

class RankItemNGUI : MonoBehaviour
{
    public UIEventListener          itemListener;
    public UIEventListener          AttackListener;
    public UISprite                 BG0;
    public UISprite                 BG1;
    public UILabel	                LabLvLabel;
    public UILabel	                LabNameLabel;
    public UILabel	                LabRank;
    public UISprite                 RankBG;
    public UILabel                  LabAddupHurt;
    public UITexture                TexIcon;
}
