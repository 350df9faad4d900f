namespace GPSTracer
{
    /// <summary>
    /// 客户详情: FormCustomNew shows a customer's data ("客户资料") when Custom is set.
    /// </summary>
    public class FormCustomDetail : FormCustomNew
    {
    }
}
