/// <summary>
/// 字段的数据类型
/// </summary>
public enum E_DATA_TYPE
{
    type_string,
    type_stringex,
    type_int,
    type_float,
    type_long,
    type_bool,
    /// <summary>
    /// Implicit enum numbering starts at zero, so this member's value is 6.
    /// </summary>
    type_int_array,
    type_float_array,
    type_string_array,
}
