/*
 * Stores and loads ad formats in HL_AdFormat. Each format's fields are flattened into one
 * newline-separated column of name and length pairs, and the link field is kept as a separate
 * index; GetFormat reverses that encoding. Add and Update both refuse a name already used by
 * another format. Each method opens and disposes its own Database.
 */
using System;
using System.Collections;
using System.Data;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Summary description for AdFormatManager.
	/// </summary>
	public sealed class AdFormatManager
	{
		public AdFormatManager()
		{
		}

		/// <summary>
		/// The trimmed name must be non-blank and not already used; the duplicate count runs before
		/// the insert.
		/// </summary>
		public void AddFormat(AdFormat format)
		{
			if(format == null) throw new ArgumentNullException();
			if(format.Name.Replace("'", "''") == null || format.Name.Trim().Length == 0) throw new Exception("Invalid ad format name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			string qry = "SELECT COUNT(Name) FROM HL_AdFormat WHERE Name = '" + format.Name.Trim().Replace("'", "''") + "';";

			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Ad format name already exist.");
			}

			// For example, fields Title(25) and Url(100, link) give "Title\n25\nUrl\n100" and
			// LinkField 1. Field names must not contain a newline, because GetFormat splits on it.
			string fieldDefinition = "";
			int linkIndex = -1;

			if(format.Fields != null)
				for(int i=0; i<format.Fields.Length; i++)
				{
					fieldDefinition += format.Fields[i].Name + "\n" + format.Fields[i].Length + "\n";
					// If several fields are marked, the last one wins; -1 means no field is
					// marked.
					if(format.Fields[i].IsLinkField)
						linkIndex = i;
				}

			qry = "INSERT INTO HL_AdFormat(Name, FieldDefinition, LinkField) VALUES('" + format.Name.Trim().Replace("'", "''") + "','" + fieldDefinition.Trim().Replace("'", "''") + "'," + linkIndex + ");";
			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		/// <summary>
		/// Ids are joined as "ID=3 OR ID=7". A null list throws; an empty one returns without
		/// touching the database.
		/// </summary>
		public void DeleteFormat(int[] formatList)
		{
			if(formatList == null) throw new ArgumentNullException();
			if(formatList.Length == 0) return;

			string formatString = "";

			for(int i=0; i<formatList.Length; i++)
			{
				formatString += "ID=" + formatList[i];

				if(i != formatList.Length-1)
					formatString += " OR ";
			}

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			database.ExecuteNonQuery("DELETE FROM HL_AdFormat WHERE " + formatString + ";");
			database.Dispose();
		}

		public void UpdateFormat(AdFormat format)
		{
			if(format == null) throw new ArgumentNullException();
			if(format.ID < 1) throw new Exception("Invalid ad format ID.");
			if(format.Name.Replace("'", "''") == null || format.Name.Trim().Length == 0) throw new Exception("Invalid ad format name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			// Excluding the format's own ID lets it keep its current name.
			string qry = "SELECT COUNT(Name) FROM HL_AdFormat WHERE Name = '" + format.Name.Trim().Replace("'", "''") + "' AND ID <> " + format.ID + ";";

			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Ad format name already exist.");
			}

			string fieldDefinition = "";
			int linkIndex = -1;

			if(format.Fields != null)
				for(int i=0; i<format.Fields.Length; i++)
				{
					fieldDefinition += format.Fields[i].Name + "\n" + format.Fields[i].Length + "\n";

					if(format.Fields[i].IsLinkField)
						linkIndex = i;
				}

			qry = "UPDATE HL_AdFormat SET Name = '" + format.Name.Trim().Replace("'", "''") + "', FieldDefinition = '" + fieldDefinition.Trim().Replace("'", "''") + "', LinkField = " + linkIndex + " WHERE ID = " + format.ID + ";";
			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		/// <summary>
		/// Returns null when no row has this ID.
		/// </summary>
		public AdFormat GetFormat(int formatId)
		{
			if(formatId < 1) throw new Exception("Invalid ad format ID.");

			AdFormat format = null;
			string qry = "SELECT Name, FieldDefinition, LinkField FROM HL_AdFormat WHERE ID = " + formatId + ";";
			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			DataSet dataSet = database.ExecuteDataSet(qry);

			if(dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				format = new AdFormat();
				format.ID = formatId;
				format.Name = dataSet.Tables[0].Rows[0][0].ToString();

				string fieldDef = dataSet.Tables[0].Rows[0][1].ToString();
				int linkIndex = int.Parse(dataSet.Tables[0].Rows[0][2].ToString());

				if(fieldDef != null && fieldDef.Length > 0)
				{
					fieldDef = fieldDef.Trim();
					string[] fieldArray = fieldDef.Split('\n');
					ArrayList fields = new ArrayList();

					// Lines are read two at a time, name then length. AdDataField.Length turns any
					// length below 1 into 1.
					for(int j=0; j<fieldArray.Length; j+=2)
					{
						AdDataField field = new AdDataField();
						field.Name = fieldArray[j];
						field.Length = int.Parse(fieldArray[j+1]);
						fields.Add(field);
					}

					format.Fields = (AdDataField[])fields.ToArray(typeof(AdDataField));

					// An index outside the parsed fields, including -1, leaves every field
					// unmarked.
					if(linkIndex >= 0  && linkIndex < format.Fields.Length)
						format.Fields[linkIndex].IsLinkField = true;
				}
			}

			database.Dispose();
			return format;
		}
	}
}
