namespace Sellerix.JqGrid.Models;

/// <summary>
/// What a view needs to set up a jqGrid whose rows are T, loaded from Url.
/// </summary>
public record JqWebGridModel<T>(string Id, string? Url, int? Page, int RecordCount, int RowsPerPage, string SortColumn,
	bool SortDescending, bool FilterToolbar, bool MultiSelect, bool ViewRecords, bool Add, bool Delete, bool Edit,
	bool Search, bool Refresh, string? AddUrl, string? EditUrl, string? DeleteUrl);
