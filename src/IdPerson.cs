/// <summary>
/// Actor names that BarkSystem.Bark takes.
/// </summary>
public static class IdPerson
{
    public const string HuangLaoBing = "huanglaobing";
}
