namespace Sellerix.Paginator;

/// <summary>
/// One page of items; Page counts from 1.
/// </summary>
public record PagedList<T>(List<T> Items, int Page, int TotalPages, int RecordCount);
