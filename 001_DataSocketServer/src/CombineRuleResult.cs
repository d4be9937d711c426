/// <summary>
/// Combine rule results: PARAM_1_KEEP to PARAM_7_KEEP are 0 to 6, then TEMPLATE_KEEP restarts the
/// numbering at 10 and the later members run from 11 to 17.
/// </summary>
public enum CombineRuleResult {
    PARAM_1_KEEP,
    PARAM_2_KEEP,
    PARAM_3_KEEP,
    PARAM_4_KEEP,
    PARAM_5_KEEP,
    PARAM_6_KEEP,
    PARAM_7_KEEP,
    //TEMPLATE
    TEMPLATE_KEEP = 10,
    //TRAIT
    PASSIVE_KEEP,
    //Special
    TIME_REDUCE,
    PASSIVE_GROUP,
    PASSIVE_ASSIGN,

    MIN,
    MAX,

    FAITH,
}
