/*
 * Stores and loads ad templates in HL_AdTemplate, each with a unique name, the template text and
 * the id of its ad format. Add and Update reject a name that another template already uses, and
 * GetTemplate returns null for an unknown id. Each call opens and disposes its own Database.
 */
using System;
using System.Data;

namespace Fenvetra.AdStation.AdvertisementManagement
{
	/// <summary>
	/// Manager class for AdTemplate object
	/// </summary>
	public sealed class AdTemplateManager
	{
		public AdTemplateManager()
		{
		}

		/// <summary>
		/// Name and template text are trimmed before both the duplicate check and the insert. The
		/// format id is written as a quoted literal.
		/// </summary>
		public void AddTemplate(AdTemplate template)
		{
			if(template == null) throw new ArgumentNullException();
			if(template.Name.Replace("'", "''") == null || template.Name.Trim().Length == 0) throw new Exception("Invalid template name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			string qry = "SELECT COUNT(Name) FROM HL_AdTemplate WHERE Name = '" + template.Name.Trim().Replace("'", "''") + "';";
			
			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Template name already exist.");
			}

			qry = "INSERT INTO HL_AdTemplate(Name, Template, AdFormatID) VALUES('" + template.Name.Trim().Replace("'", "''") + "','" + template.Template.Trim().Replace("'", "''") + "','" + template.AdFormatID + "');";

			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		/// <summary>
		/// Builds "ID=a OR ID=b" from the list. A null list throws; an empty one returns without a
		/// query.
		/// </summary>
		public void DeleteTemplate(int[] templateIdList)
		{
			if(templateIdList == null) throw new ArgumentNullException();
			if(templateIdList.Length == 0) return;

			string templateString = "";

			for(int i=0; i<templateIdList.Length; i++)
			{
				templateString += "ID=" + templateIdList[i];

				if(i != templateIdList.Length-1)
					templateString += " OR ";
			}

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			database.ExecuteNonQuery("DELETE FROM HL_AdTemplate WHERE " + templateString + ";");
			database.Dispose();
		}

		/// <summary>
		/// Unlike AddTemplate, the name and template text are checked and stored without trimming,
		/// so surrounding spaces are kept and count in the duplicate check.
		/// </summary>
		public void UpdateTemplate(AdTemplate template)
		{
			if(template == null) throw new ArgumentNullException();
			if(template.ID < 1) throw new Exception("Invalid template ID.");
			if(template.Name.Replace("'", "''") == null || template.Name.Replace("'", "''").Length == 0) throw new Exception("Invalid template name.");

			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			// Excluding the template's own ID lets it keep its current name.
			string qry = "SELECT COUNT(Name) FROM HL_AdTemplate WHERE Name = '" + template.Name.Replace("'", "''") + "' AND ID <> " + template.ID + ";";

			if(database.ExecuteScalar(qry).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Template name already exist.");
			}

			qry = "UPDATE HL_AdTemplate SET Name = '" + template.Name.Replace("'", "''") + "', Template = '" + template.Template.Replace("'", "''") + "', AdFormatID = '" + template.AdFormatID + "' WHERE ID = " + template.ID + ";";
			database.ExecuteNonQuery(qry);
			database.Dispose();
		}

		public AdTemplate GetTemplate(int templateId)
		{
			if(templateId < 1) throw new Exception("Invalid template ID.");

			AdTemplate adTemplate = null;

			string qry = "SELECT Name, Template, AdFormatID FROM HL_AdTemplate WHERE ID = " + templateId + ";";
			Fenvetra.Data.Database database = new Fenvetra.Data.Database();
			DataSet dataSet = database.ExecuteDataSet(qry);

			if(dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				adTemplate = new AdTemplate();
				adTemplate.ID = templateId;
				// Columns are read by position in the SELECT order: 0 name, 1 template, 2 format
				// id.
				adTemplate.Name = dataSet.Tables[0].Rows[0][0].ToString();
				adTemplate.Template = dataSet.Tables[0].Rows[0][1].ToString();
				adTemplate.AdFormatID = int.Parse(dataSet.Tables[0].Rows[0][2].ToString());
			}

			database.Dispose();
			return adTemplate;
		}
	}
}
