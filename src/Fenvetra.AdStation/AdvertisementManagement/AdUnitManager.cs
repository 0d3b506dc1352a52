/*
 * Stores and loads ad units in HL_AdUnit. Option fields are flattened into one newline-separated
 * column of name and length pairs, which GetUnit splits back into OptionField objects. Add and
 * Update refuse a name already used by another unit. Each method opens and disposes its own
 * Database.
 */
using System;
using System.Data;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Summary description for AdUnitManager.
	/// </summary>
	public sealed class AdUnitManager
	{
		public AdUnitManager()
		{
		}

		/// <summary>
		/// The trimmed name must be non-blank and not already used. The name and template text are
		/// trimmed before they are stored.
		/// </summary>
		public void AddUnit(AdUnit unit)
		{
			if(unit == null) throw new ArgumentNullException();
			if(unit.Name.Replace("'", "''") == null || unit.Name.Trim().Length == 0) throw new Exception("Invalid ad unit name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			string qry = "SELECT COUNT(Name) FROM HL_AdUnit WHERE Name = '" + unit.Name.Trim().Replace("'", "''") + "';";

			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Ad unit name already exist.");
			}

			// For example, options Color(7) and Font(20) give "Color\n7\nFont\n20" after trimming.
			// Option names must not contain a newline, because GetUnit splits on it.
			string optionsFields = "";

			if(unit.OptionFields != null)
				for(int i=0; i<unit.OptionFields.Length; i++)
					optionsFields += unit.OptionFields[i].Name + "\n" + unit.OptionFields[i].Length + "\n";

			qry = "INSERT INTO HL_AdUnit(Name, TemplateID, Template, Options, Width, Height) VALUES('" + unit.Name.Trim().Replace("'", "''") + "'," + unit.AdTemplateID + ",'" + unit.Template.Trim().Replace("'", "''") + "','" + optionsFields.Trim().Replace("'", "''") + "'," + unit.Width + "," + unit.Height + ");";
			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		/// <summary>
		/// Ids are joined as "ID=2 OR ID=5". A null list throws; an empty one returns without a
		/// query.
		/// </summary>
		public void DeleteUnit(int[] unitIdList)
		{
			if(unitIdList == null) throw new ArgumentNullException();
			if(unitIdList.Length == 0) return;

			string unitString = "";

			for(int i=0; i<unitIdList.Length; i++)
			{
				unitString += "ID=" + unitIdList[i];

				if(i != unitIdList.Length-1)
					unitString += " OR ";
			}

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			database.ExecuteNonQuery("DELETE FROM HL_AdUnit WHERE " + unitString + ";");
			database.Dispose();
		}

		public void UpdateUnit(AdUnit unit)
		{
			if(unit == null) throw new ArgumentNullException();
			if(unit.ID < 1) throw new Exception("Invalid ad unit ID.");
			if(unit.Name.Replace("'", "''") == null || unit.Name.Trim().Length == 0) throw new Exception("Invalid unit name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			// Excluding the unit's own ID lets it keep its current name.
			string qry = "SELECT COUNT(Name) FROM HL_AdUnit WHERE Name = '" + unit.Name.Trim().Replace("'", "''") + "' AND ID <> " + unit.ID + ";";

			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Unit name already exist.");
			}

			string optionsFields = "";

			if(unit.OptionFields != null)
				for(int i=0; i<unit.OptionFields.Length; i++)
					optionsFields += unit.OptionFields[i].Name + "\n" + unit.OptionFields[i].Length + "\n";

			qry = "UPDATE HL_AdUnit SET Name = '" + unit.Name.Trim().Replace("'", "''") + "', TemplateID = " + unit.AdTemplateID + ", Template = '" + unit.Template.Trim().Replace("'", "''") + "', Options = '" + optionsFields.Trim().Replace("'", "''") + "', Width = " + unit.Width + ", Height = " + unit.Height + " WHERE ID = " + unit.ID + ";";
			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		/// <summary>
		/// Returns null when no row matches the id.
		/// </summary>
		public AdUnit GetUnit(int unitId)
		{
			if(unitId < 1) throw new Exception("Invalid ad unit ID.");

			AdUnit unit = null;
			string qry = "SELECT Name, TemplateID, Template, Options, Width, Height FROM HL_AdUnit WHERE ID = " + unitId + ";";
			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			System.Data.DataSet dataSet = database.ExecuteDataSet(qry);

			if(dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				unit = new AdUnit();
				unit.ID = unitId;
				// Columns are read by position: 0 name, 1 template id, 2 template, 3 options, 4
				// width, 5 height.
				unit.Name = dataSet.Tables[0].Rows[0][0].ToString();
				unit.AdTemplateID = int.Parse(dataSet.Tables[0].Rows[0][1].ToString());
				// Assigning through the Template setter recounts the "#AD" markers, so NumberOfAds
				// matches the loaded text.
				unit.Template = dataSet.Tables[0].Rows[0][2].ToString();
				unit.Width = int.Parse(dataSet.Tables[0].Rows[0][4].ToString());
				unit.Height = int.Parse(dataSet.Tables[0].Rows[0][5].ToString());

				string optionDefinition = dataSet.Tables[0].Rows[0][3].ToString();

				if(optionDefinition != null && optionDefinition.Length > 0)
				{
					optionDefinition = optionDefinition.Trim();
					string[] optionString = optionDefinition.Split('\n');
					System.Collections.ArrayList options = new System.Collections.ArrayList();

					// Lines are taken two at a time, name then length.
					for(int i=0; i<optionString.Length; i+=2)
					{
						OptionField option = new OptionField();
						option.Name = optionString[i];
						option.Length = int.Parse(optionString[i+1]);
						options.Add(option);
					}

					unit.OptionFields = (OptionField[])options.ToArray(typeof(OptionField));
				}
			}

			database.Dispose();
			return unit;
		}
	}
}
