// Stand-in for the GoSheets plug-in (not its code): reads a sheet as TSV and calls back with one cell's text.
// The environment variable GOSHEETS_SOURCE (a file path, a file:// URL or a local http URL) replaces every sheet URL,
// so that runs and tests never reach the internet; without it no sheet is read.
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

public class GoSheets : MonoBehaviour
{
	public const string SOURCE_SETTING = "GOSHEETS_SOURCE";

	/// <summary>
	/// Reads the cell of the sheet at url (column and row count from 0) and calls back with (url, column, row, text);
	/// a cell outside the sheet is an empty string.
	/// </summary>
	public void GetCell(string url, int column, int row, Action<string, int, int, string> callback)
	{
		string source = Environment.GetEnvironmentVariable(SOURCE_SETTING);
		if (string.IsNullOrEmpty(source))
		{
			Debug.Log("GoSheets: " + SOURCE_SETTING + " is not set, no sheet read for " + url);
			return;
		}

		string tsv;
		try
		{
			tsv = Read(source);
		}
		catch (Exception e)
		{
			Debug.Log("GoSheets: cannot read " + source + ": " + e.Message);
			return;
		}

		string value = string.Empty;
		string[] lines = tsv.Split('\n');
		if (row >= 0 && row < lines.Length)
		{
			string[] cells = lines[row].TrimEnd('\r').Split('\t');
			if (column >= 0 && column < cells.Length)
				value = cells[column];
		}
		callback(url, column, row, value);
	}

	static string Read(string source)
	{
		if (source.StartsWith("http://") || source.StartsWith("https://"))
		{
			using (HttpClient client = new HttpClient())
				return client.GetStringAsync(source).Result;
		}
		if (source.StartsWith("file:"))
			source = new Uri(source).LocalPath;
		return File.ReadAllText(source);
	}
}
