using System.Linq.Expressions;

namespace Sellerix.Paginator;

public static class QueryablePaginator
{
	/// <summary>
	/// Cuts page number page (counting from 1) of rowsPerPage items; a page past the last gives the last.
	/// </summary>
	public static PagedList<TResult> Paginate<T, TResult>(this IQueryable<T> query, int rowsPerPage, int page, Expression<Func<T, TResult>> selector)
	{
		var recordCount = query.Count();
		var totalPages = (recordCount + rowsPerPage - 1) / rowsPerPage;
		page = Math.Max(1, Math.Min(page, totalPages));
		var items = query.Skip((page - 1) * rowsPerPage).Take(rowsPerPage).Select(selector).ToList();
		return new PagedList<TResult>(items, page, totalPages, recordCount);
	}
}
