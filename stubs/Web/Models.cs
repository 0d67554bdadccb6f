/*
 * Stand-in for the store platform: the base of the admin page models.
 */
namespace Nop.Web.Framework.Models;

public record BaseNopModel;
