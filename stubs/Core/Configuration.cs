/*
 * Stand-in for the store platform: the marker of a settings class that the setting service stores.
 */
namespace Nop.Core.Configuration;

public interface ISettings
{
}
