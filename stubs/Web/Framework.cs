/*
 * Stand-in for the store platform: the names of the host's MVC areas.
 */
namespace Nop.Web.Framework;

public static class AreaNames
{
    public const string ADMIN = "Admin";
}
