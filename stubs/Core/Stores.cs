/*
 * Stand-in for the store platform: a store, known by its Id.
 */
namespace Nop.Core.Domain.Stores;

public class Store : BaseEntity
{
}
