/*
 * Stand-in for the store platform: events handed to every consumer registered for their type in
 * the current scope.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace Nop.Services.Events;

public interface IConsumer<T>
{
    Task HandleEventAsync(T eventMessage);
}

public interface IEventPublisher
{
    Task PublishAsync<TEvent>(TEvent @event);
}

public class EventPublisher : IEventPublisher
{
    private readonly IServiceProvider _serviceProvider;

    public EventPublisher(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task PublishAsync<TEvent>(TEvent @event)
    {
        foreach (var consumer in _serviceProvider.GetServices<IConsumer<TEvent>>())
            await consumer.HandleEventAsync(@event);
    }
}
