using Microsoft.AspNetCore.Mvc;

namespace Sellerix.JqGrid.Models.Grid;

/// <summary>
/// The query a jqGrid sends for a page of rows.
/// </summary>
public class GridSettings
{
	[FromQuery(Name = "_search")]
	public bool IsSearch { get; set; }

	[FromQuery(Name = "page")]
	public int Page { get; set; }

	[FromQuery(Name = "rows")]
	public int RowsPerPage { get; set; }

	[FromQuery(Name = "sidx")]
	public string? SortColumn { get; set; }

	[FromQuery(Name = "sord")]
	public string? SortOrder { get; set; }

	/// <summary>
	/// The filter rules as jqGrid's JSON: {"groupOp":"AND","rules":[{"field":..,"op":..,"data":..}]}.
	/// </summary>
	[FromQuery(Name = "filters")]
	public string? Filters { get; set; }
}
