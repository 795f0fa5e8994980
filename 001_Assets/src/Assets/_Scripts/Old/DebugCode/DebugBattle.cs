/*
 * Draws an on-screen debug panel for starting battles from typed ids and toggling the static
 * EnemyCanCastSkill and AutoCastSkill flags. It can also replay the last recorded battle, print
 * collected skill logs and cast the current hero's skills by button. The layout is rebuilt on each
 * OnGUI call, while the typed ids persist in fields between frames.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DebugBattle : MonoBehaviour
{
    private string m_pveIDStr = string.Empty;
    private string m_heroIDStr = string.Empty;
    private string m_skinIdxStr = string.Empty;

    /// <summary>
    /// Nothing in this class adds to these lists; the Log buttons print them and then clear them.
    /// </summary>
    public static List<string> s_skillInfos = new List<string>();
    public static List<string> s_addSkillInfos = new List<string>();

    public static bool EnemyCanCastSkill = true;
    public static bool AutoCastSkill = true;

    void Start()
    {
        // Both static flags start off in every debug session regardless of their initial values,
        // and the window is set to 1136x640, not full screen.
        EnemyCanCastSkill = false;
        AutoCastSkill = false;
        Screen.SetResolution(1136, 640, false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 200, 200, 400));
        GUILayout.BeginHorizontal();
        GUILayout.Label("PVE ID:");
        m_pveIDStr = GUILayout.TextField(m_pveIDStr);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Hero ID:");
        m_heroIDStr = GUILayout.TextField(m_heroIDStr);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Skin Idx:");
        m_skinIdxStr = GUILayout.TextField(m_skinIdxStr);
        GUILayout.EndHorizontal();

        if (GUILayout.Button("Enter PVE Battle"))
        {
            try
            {
                // int.Parse throws on empty or non-numeric text; the catch below logs it and no
                // battle starts.
                int pveId = int.Parse(m_pveIDStr);
                int actorId = int.Parse(m_heroIDStr);
                int skinIdx = int.Parse(m_skinIdxStr);
                var ourUnits = new List<UnitProp>();
                HeroProp hero = new HeroProp(actorId);
                hero.SkinIdx = skinIdx;
                // The player's hero gets the typed skin index and a fixed UID before being added.
                hero.SetUID(1545456);
                ourUnits.Add(hero);
                if (!PVEConfig.dic.ContainsKey(pveId))
                {
                    return;
                }
                // The map for the PVE entry's scene is loaded before the battle state is activated
                // and started; an unknown PVE id returns before any of this.
                BattleSceneMgr.LoadBattleMap(PVEConfig.dic[pveId].sceneId, 1);
                var battleState = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
                battleState.StartBattle(pveId, ourUnits);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (GUILayout.Button("Enter PVP Battle"))
        {
            try
            {
                // Only the hero id is read: both sides get the same actor, the enemy without skin
                // or UID, on a fixed map name.
                int actorId = int.Parse(m_heroIDStr);
                var ourUnits = new List<UnitProp>();
                HeroProp hero = new HeroProp(actorId);
                hero.SetUID(1545456);
                ourUnits.Add(hero);
                List<UnitProp> enemyUnits = new List<UnitProp>();
                enemyUnits.Add(new HeroProp(actorId));
                var battleState = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
                battleState.StartBattle(ourUnits, enemyUnits, "bbg_darkforest_bridge", BattleType.PVE);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
        GUILayout.BeginHorizontal();
        EnemyCanCastSkill = GUILayout.Toggle(EnemyCanCastSkill, "Enemy cast SKill:");
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        AutoCastSkill = GUILayout.Toggle(AutoCastSkill, "AutoCastSkill:");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Replay"))
        {
            // Any running battle is reset first, then the last stored replay is loaded and played;
            // with no active battle state the replay still starts.
            var state = App.State.ActivedState as BattleState;
            if (state != null)
            {
                state.ResetBattle();
            }
            App.Playback.InitData(App.Playback.GetLastReplayData());
            App.Playback.Play(PlayBackMgr.Mode.Replay);
        }


        if (GUILayout.Button("Log Skill"))
        {
            StringBuilder builder = new StringBuilder();
            // Each entry goes on its own line and the result is logged through Debug.LogError. The
            // list is then emptied so the next press shows only new entries.
            foreach (var item in s_skillInfos)
            {
                builder.Append(item).Append("\n");
            }
            Debug.LogError(builder.ToString());
            s_skillInfos.Clear();
        }

        if (GUILayout.Button("Log add Skill"))
        {
            StringBuilder builder = new StringBuilder();
            foreach (var item in s_addSkillInfos)
            {
                builder.Append(item).Append("\n");
            }
            Debug.LogError(builder.ToString());
            s_addSkillInfos.Clear();
        }

        // Exceptions while listing skills are logged here so that EndArea below still runs.
        try
        {
            if (BattleApp.aBattle != null)
            {
                BevUnit hero = BattleApp.aBattle.GetOneHero();
                if (hero != null)
                {
                    GUILayout.Label("Skill IDs:");
                    foreach (var skill in hero.aSkills)
                    {
                        // Normal attacks get no button.
                        if (skill.aSkillConf.skillType == (int)SkillType.NormalAttack)
                        {
                            continue;
                        }
                        if(GUILayout.Button(skill.aSkillConf.name))
                        {
                            // Active skills go through the battle's active-skill trigger with the
                            // hero's prop and a null second argument; any other skill is cast
                            // directly through aSkillTime.
                            if (skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
                            {
                                BattleApp.aBattle.TriggerActiveSkill(hero.aUnitAttribute.aUnitProp, null);
                            }
                            else
                            {
                                BattleApp.aSkillTime.Cast(skill);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
        GUILayout.EndArea();
    }
}
