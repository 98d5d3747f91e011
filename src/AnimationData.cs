/*
 * Plain data holder pairing one TorroRix.CHR_ACT value with an integer array, with no behaviour of
 * its own.
 */
using UnityEngine;

public class AnimationData {

    public TorroRix.CHR_ACT m_Const;
    /// <summary>
    /// Null until assigned, and no length is enforced.
    /// </summary>
    public int[] m_DailogID;

}
