/// <summary>
/// How a number box writes its value (see IN_NumberBox.GetValueString).
/// </summary>
public enum NumberBoxType
{
    Integer,
    Decimal,
    Decimal_F,
    Decimal_F2,
    Degree,
    Percentage,
    Radian,
    Pixel,
    Pixel_Int,
    Pixel_F,
    Pixel_F2,
    CHY_,
    USD_,
}
