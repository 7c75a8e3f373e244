using UnityEngine;

/// <summary>
/// The Recovery skill of Fighting's battle simulation, beside its siblings Revival and the Shield
/// branch in Fighting.cs.
/// </summary>
public partial class Fighting : MonoBehaviour {

    /// <summary>
    /// Share of max HP that Recovery gives back to each hurt unit: the same sixth as Revival.
    /// </summary>
    private const int m_RecoveryDivisor = 6;

    /// <summary>
    /// 恢復
    /// </summary>
    /// <returns>True 攻擊</returns>
    private bool RecoverySkill<T>(T[] array, out string skillLog, string unitUseSkill, string skillStartUp, string skillType) where T : UnitBase {
        skillLog = string.Empty;
        if (array == null) {
            return true;
        }

        string s_Hp = Localization.Get("Hp", true);
        string recoveryLog = string.Empty;
        string statusLog = string.Empty;
        for (int i = 0, max = array.Length; i < max; i++) {
            T unit = array[i];
            // The dead are Revival's; a unit at full HP has nothing to gain.
            if (unit == null || unit.IsDeath || unit.Hp >= unit.MaxHp) {
                continue;
            }

            // Every living hurt unit of the side gets a sixth of its own max HP, at least 1, up to
            // its max; the log shows what was really healed (max 60 at 55 HP heals 5).
            int recovery = Mathf.Min(Mathf.Max(unit.MaxHp / m_RecoveryDivisor, 1), unit.MaxHp - unit.Hp);
            unit.RecoveryHp(recovery);

            recoveryLog += string.Format(" {0}{1}{2}{3}", skillType, unit.Name, recovery, s_Hp);
            statusLog += FightingData.LogData(unit) + " ";
        }

        // True means nobody needed healing and the caller should attack normally.
        if (string.IsNullOrEmpty(recoveryLog)) {
            return true;
        }

        // One unit reads like Revival's line; several are listed one after another, with their
        // status on the next line as Sweep does.
        skillLog = string.Format("{0}{1}{2} :", unitUseSkill, skillStartUp, recoveryLog);
        skillLog += NextLine(statusLog);
        return false;
    }
}
