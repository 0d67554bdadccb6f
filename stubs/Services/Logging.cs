/*
 * Stand-in for the store platform: a namespace that the add-on imports but does not use.
 */
namespace Nop.Services.Logging;

internal static class LoggingPlaceholder
{
}
