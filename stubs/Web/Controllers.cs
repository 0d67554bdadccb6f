/*
 * Stand-in for the store platform: the base of a plugin's controller, and the admin marker. Admin
 * sign-in and permissions are not rebuilt: AuthorizeAdmin checks nothing.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace Nop.Web.Framework.Controllers;

public abstract class BasePluginController : Controller
{
}

/// <summary>
/// Marks a controller for the store's admins.
/// </summary>
public class AuthorizeAdminAttribute : Attribute
{
}
