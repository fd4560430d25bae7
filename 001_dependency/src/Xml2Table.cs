/*
 * Reads spreadsheet XML into lists of trimmed string rows per worksheet and turns a named sheet
 * into a numeric lookup table. LoadXmlFromResources loads a TextAsset and hands it to
 * LoadXmlFromAsset, which walks each Worksheet, Row and Cell. GetTable then takes the sheet's
 * first row as column names and each later row's first cell as its key. Lookups go through
 * XmlTable.GetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static class Xml2Table
{
	public class XmlData
	{
		public Dictionary<string, List<List<string>>> sheets = new Dictionary<string, List<List<string>>>();
		/// <summary>
		/// Holds the same row lists as the first sheet added to sheets, and stays empty when the
		/// file has no sheet.
		/// </summary>
		public List<List<string>> data = new List<List<string>>();
	}

	public class XmlTable<T>
	{
		public string name;
		public List<string> columns = new List<string>();
		/// <summary>
		/// Keyed by each row's first cell; each array is aligned index by index with columns.
		/// </summary>
		public Dictionary<string, T[]> rows = new Dictionary<string, T[]>();

		public bool HasColumn(string column)
		{
			return columns.Contains(column);
		}

		public T GetValue(string row, string column)
		{
			T[] values;
			int col = columns.IndexOf(column);
			if (col >= 0 && rows.TryGetValue(row, out values))
				return values[col];
			// A missing row or column is logged, and default(T) is returned, for example 0 when T
			// is int.
			Debug.LogError(string.Format("Table {0} has no value [{1}, {2}]", name, row, column));
			return default(T);
		}
	}

	public static XmlData LoadXmlFromResources(string path)
	{
		var asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			// Resources.Load gives null when no TextAsset is at the path; the empty XmlData
			// returned makes every later GetTable log and return null.
			Debug.LogError("Table not found: " + path);
			return new XmlData();
		}
		return LoadXmlFromAsset(asset);
	}

	public static XmlData LoadXmlFromAsset(TextAsset asset)
	{
		var doc = new XmlDocument();
		// LoadXml throws XmlException on malformed text, and nothing here catches it.
		doc.LoadXml(asset.text);
		var result = new XmlData();
		// Matching by local name with namespace "*" finds worksheets whatever prefix the file
		// uses.
		foreach (XmlNode sheet in doc.GetElementsByTagName("Worksheet", "*"))
		{
			var rows = new List<List<string>>();
			foreach (XmlNode row in ((XmlElement)sheet).GetElementsByTagName("Row", "*"))
			{
				var cells = new List<string>();
				foreach (XmlNode cell in row.ChildNodes)
				{
					// Whitespace text nodes and other child elements are skipped.
					if (cell.LocalName != "Cell")
						continue;
					var index = ((XmlElement)cell).GetAttribute("Index", "urn:schemas-microsoft-com:office:spreadsheet");
					// Index is the cell's 1-based column, written when earlier cells are absent;
					// blanks pad the row up to it. For example, with one cell read and Index "4",
					// Count goes from 1 to 3, and the cell becomes entry 3, the fourth column. A
					// non-numeric Index makes int.Parse throw.
					while (index.Length > 0 && cells.Count < int.Parse(index) - 1)
						cells.Add(string.Empty);
					cells.Add(cell.InnerText.Trim());
				}
				rows.Add(cells);
			}
			var name = ((XmlElement)sheet).GetAttribute("Name", "urn:schemas-microsoft-com:office:spreadsheet");
			result.sheets[name] = rows;
			// Only the first sheet added sets data; a later sheet with the same name replaces the
			// entry without raising Count.
			if (result.sheets.Count == 1)
				result.data = rows;
		}
		return result;
	}

	public static XmlTable<T> GetTable<T>(XmlData data, string name)
	{
		List<List<string>> sheet;
		if (!data.sheets.TryGetValue(name, out sheet) || sheet.Count == 0)
		{
			Debug.LogError("Table not found: " + name);
			return null;
		}
		var table = new XmlTable<T> { name = name };
		// The first header cell sits over the key column and is dropped. For example, the header
		// ["id","speed","mass"] gives the columns ["speed","mass"], so cell j lands in values[j -
		// 1].
		table.columns.AddRange(sheet[0].GetRange(1, sheet[0].Count - 1));
		for (int i = 1; i < sheet.Count; i++)
		{
			var cells = sheet[i];
			// Rows with no key cell are skipped; a repeated key overwrites the earlier row.
			if (cells.Count == 0 || cells[0].Length == 0)
				continue;
			var values = new T[table.columns.Count];
			// Cells past the last header column are ignored, and empty cells keep default(T). For
			// example, with two int columns, the row ["car1","","7","9"] stores [0,7].
			for (int j = 1; j < cells.Count && j <= values.Length; j++)
				if (cells[j].Length > 0)
					values[j - 1] = (T)Convert.ChangeType(double.Parse(cells[j], CultureInfo.InvariantCulture), typeof(T), CultureInfo.InvariantCulture);
			table.rows[cells[0]] = values;
		}
		return table;
	}
}
