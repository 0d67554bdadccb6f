/*
 * Stand-in for the store platform: the engine that resolves services from the host's service
 * provider, and a file provider whose "~/" is the host's root folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.DependencyInjection;

namespace Nop.Core.Infrastructure;

public class EngineContext
{
    private readonly IServiceProvider _serviceProvider;

    public EngineContext(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Gets or sets the engine of the running host.
    /// </summary>
    public static EngineContext Current { get; set; }

    public T Resolve<T>() => _serviceProvider.GetRequiredService<T>();
}

public interface INopFileProvider
{
    /// <summary>
    /// Turns a "~/"-rooted path into a physical path under the host's root.
    /// </summary>
    string MapPath(string path);

    IEnumerable<string> EnumerateFiles(string directoryPath, string searchPattern);
}

public class NopFileProvider : INopFileProvider
{
    private readonly string _root;

    public NopFileProvider(string root)
    {
        _root = root;
    }

    public string MapPath(string path) => Path.Combine(_root, path.TrimStart('~', '/'));

    public IEnumerable<string> EnumerateFiles(string directoryPath, string searchPattern) =>
        Directory.EnumerateFiles(directoryPath, searchPattern);
}
