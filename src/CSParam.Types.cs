public partial class CSParam : BaseParam
{


    /// <summary>
    /// CSParam keeps the C# names string, int and float, the same as BaseParam's defaults.
    /// </summary>
    protected override string GetStringType()
    {
        return "string";
    }

    protected override string GetIntType()
    {


        return "int";
    }

    protected override string GetFloatType()
    {
        return "float";
    }

}
