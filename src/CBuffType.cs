/// <summary>
/// Buff kinds. The order is fixed: BuffHelper's name list is indexed by the value (Null is its
/// placeholder), Utils builds int bit masks from the values, and config strings are parsed by
/// name.
/// </summary>
public enum CBuffType
{
    Null,
    qianghua,   //强化
    baoji,      //暴击
    lianji,     //连击
    xixue,      //吸血
    du,         //内伤
    pofang,     //破防
    shixue,     //嗜血
    shuairuo,   //衰弱
    paidu,      //驱散
    tiebi,      //铁壁
    huifu,      //回复
    xuli,       //蓄力
    qiangqusan, //强驱散, not in BuffHelper's name list
}
