/*
 * Matches items whose first triggerPara parses to this wave ID. Items with no triggerPara never
 * match, and int.Parse throws if that entry is not a number.
 */
using UnityEngine;

namespace tutorial
{
    /// <summary>
    /// 波次开始
    /// </summary>
    public class WaveStart : EventBase
    {
        int m_waveID;

        public WaveStart(int waveID)
        {
            m_type = EventType.WaveStart;
            m_waveID = waveID;
        }

        public override bool IsValid(Item item)
        {
            if (item.Conf.triggerPara.Length == 0)
                return false;

            return int.Parse(item.Conf.triggerPara[0]) == m_waveID;
        }
    }
}
