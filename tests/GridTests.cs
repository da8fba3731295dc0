/*
 * Checks the grid query helper and the paginator on three in-memory rows, with no database
 * involved.
 */
using System.ComponentModel;
using Sellerix.JqGrid.Extensions;
using Sellerix.JqGrid.Models.Grid;
using Sellerix.Paginator;

namespace Security.Tests;

public class GridTests
{
	private record Row(int Id, string Name);

	private static readonly IQueryable<Row> Rows = new[] { new Row(2, "b"), new Row(3, "a"), new Row(1, "c") }.AsQueryable();

	[Fact]
	public void GridQuery_SortsByTheGridsColumn_ElseByTheDefault_AndRefusesAnOperatorTheGridsDoNotOffer()
	{
		// The sort column is matched without regard to case, so NAME ascending gives a, b, c,
		// which are ids 3, 2, 1.
		Assert.Equal([3, 2, 1], Rows.GridQuery(new GridSettings { SortColumn = "NAME", SortOrder = "asc" }, "id", ListSortDirection.Descending).Select(r => r.Id));
		// Row has no property named roles, so the default applies: id descending gives 3, 2, 1.
		Assert.Equal([3, 2, 1], Rows.GridQuery(new GridSettings { SortColumn = "roles", SortOrder = "asc" }, "id", ListSortDirection.Descending).Select(r => r.Id));
		Assert.Equal([1, 2, 3], Rows.GridQuery(new GridSettings(), "id", ListSortDirection.Ascending).Select(r => r.Id));

		var equals = new GridSettings { IsSearch = true, Filters = "{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"name\",\"op\":\"eq\",\"data\":\"a\"}]}" };
		Assert.Throws<NotSupportedException>(() => Rows.GridQuery(equals, "id", ListSortDirection.Ascending));
	}

	[Fact]
	public void Paginate_GivesTheLastPageForAPagePastIt()
	{
		// Three rows at two per page give (3+2-1)/2 = 2 pages. Page 5 is clamped to 2, which skips
		// two rows and leaves only c.
		var page = Rows.Paginate(2, 5, r => r.Name);
		Assert.Equal(["c"], page.Items);
		Assert.Equal((2, 2, 3), (page.Page, page.TotalPages, page.RecordCount));
	}
}
