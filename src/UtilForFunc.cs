/// <summary>
/// Helpers for delegates. PlayerController imports it as Util, but inside namespace Ire that name
/// means Ire.Util, so nothing is called on it yet.
/// </summary>
public static class UtilForFunc
{
}
