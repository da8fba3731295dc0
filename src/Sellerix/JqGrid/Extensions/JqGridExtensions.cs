using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Sellerix.JqGrid.Models.Grid;
using Sellerix.Paginator;

namespace Sellerix.JqGrid.Extensions;

public static class JqGridExtensions
{
	/// <summary>
	/// Applies the grid's filter rules and its sort column, each matched to a property of T by name
	/// without regard to case; without such a sort column, defaultColumn and defaultDirection apply.
	/// </summary>
	public static IQueryable<T> GridQuery<T>(this IQueryable<T> query, GridSettings grid, string defaultColumn, ListSortDirection defaultDirection)
	{
		var x = Expression.Parameter(typeof(T), "x");
		if (grid.IsSearch && !string.IsNullOrEmpty(grid.Filters))
		{
			foreach (var rule in JsonDocument.Parse(grid.Filters).RootElement.GetProperty("rules").EnumerateArray())
			{
				var op = rule.GetProperty("op").GetString();
				// "cn" (contains) is the one operator the grids offer.
				if (op != "cn")
				{
					throw new NotSupportedException($"Filter operator '{op}' is not supported.");
				}
				var data = rule.GetProperty("data").GetString();
				// Read through a closure, so that the value goes to the database as a parameter.
				Expression<Func<string?>> dataValue = () => data;
				var field = FindProperty<T>(rule.GetProperty("field").GetString())!;
				var contains = Expression.Call(Expression.Property(x, field), "Contains", null, dataValue.Body);
				query = query.Where(Expression.Lambda<Func<T, bool>>(contains, x));
			}
		}
		var column = FindProperty<T>(grid.SortColumn);
		var descending = column == null ? defaultDirection == ListSortDirection.Descending : grid.SortOrder == "desc";
		column ??= FindProperty<T>(defaultColumn)!;
		var key = Expression.Quote(Expression.Lambda(Expression.Property(x, column), x));
		var orderBy = Expression.Call(typeof(Queryable), descending ? "OrderByDescending" : "OrderBy", [typeof(T), column.PropertyType], query.Expression, key);
		return query.Provider.CreateQuery<T>(orderBy);
	}

	/// <summary>
	/// Answers with the page in jqGrid's JSON reader form.
	/// </summary>
	public static JsonResult JqGridJsonResult<T>(this Controller controller, PagedList<T> page) =>
		controller.Json(new { total = page.TotalPages, page = page.Page, records = page.RecordCount, rows = page.Items });

	private static PropertyInfo? FindProperty<T>(string? name) =>
		string.IsNullOrEmpty(name) ? null : typeof(T).GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
}
