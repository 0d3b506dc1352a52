/*
 * Maintains the category list in HL_Category and the link from each website to a category in
 * HL_WebsiteCategory. Each method opens its own Database and disposes it before returning, or just
 * before throwing a duplicate-name error. Names stay unique because a COUNT query runs before each
 * insert or rename, and text is placed into the SQL as a quoted literal with single quotes
 * doubled. Deleting a category moves its website links to a replacement category. Linking a
 * website first removes any link it already has, so through these methods a website has at most
 * one category.
 */
using System;
using System.Data;
using Fenvetra.Data;

namespace Fenvetra.AdStation.WebsiteManagement
{
	/// <summary>
	/// Manages website categories.
	/// </summary>
	public sealed class CategoryManager
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryManager"/> class.
		/// </summary>
		public CategoryManager() { }

		/// <summary>
		/// Adds a new category.
		/// </summary>
		/// <param name="category">The category to be added.</param>
		public void AddCategory(Category category)
		{
			// Validation runs before a connection is opened, so rejected input never reaches the
			// database.
			if (category == null)
				throw new ArgumentNullException();
			if (category.Name == null || category.Name.Length == 0)
				throw new Exception("Invalid category name.");

			Database database = new Database();

			// Doubling each single quote keeps the name inside one SQL string literal, so a name
			// like Kid's Games is sent as 'Kid''s Games'.
			string commandText = "SELECT COUNT(Name) FROM HL_Category WHERE Name = '" + category.Name.Replace("'","''") + "';";
			// The count comes back as an object and is compared by its string form, so any value
			// other than "0" means the name is taken. The connection is disposed here because the
			// throw skips the Dispose at the end.
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Category name already exist.");
			}

			// Only Name is supplied, so the row's ID comes from the table itself and is not
			// written back into the passed Category.
			commandText = "INSERT INTO HL_Category(Name) VALUES('" + category.Name.Replace("'","''") + "');";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		/// <summary>
		/// Deletes an existing category.
		/// </summary>
		/// <param name="categoryId">The category ID to be deleted.</param>
		/// <param name="newCategoryId">The new category ID.</param>
		public void DeleteCategory(int categoryId, int newCategoryId)
		{
			if (categoryId < 1)
				throw new Exception("Invalid category ID.");

			// Links are reassigned from the deleted category to newCategoryId, so the two must
			// differ or the links would be left pointing at the removed row.
			if (categoryId == newCategoryId)
				throw new Exception("New category ID and old category ID cannot be the same.");

			string commandText = null;
			Database database = new Database();

			commandText = "DELETE FROM HL_Category WHERE ID = " + categoryId + ";";
			// Website links are reassigned only when the delete removed a row, so an unknown
			// categoryId leaves HL_WebsiteCategory unchanged.
			if (database.ExecuteNonQuery(commandText) > 0)
			{
				commandText = "UPDATE HL_WebsiteCategory SET CategoryID = " + newCategoryId + " WHERE CategoryID = " + categoryId + ";";
				database.ExecuteNonQuery(commandText);
			}

			database.Dispose();
		}

		/// <summary>
		/// Updates an existing category.
		/// </summary>
		/// <param name="category">The category to be updated.</param>
		public void UpdateCategory(Category category)
		{
			if (category == null)
				throw new ArgumentNullException();
			if (category.ID < 1)
				throw new Exception("Invalid category ID.");
			if (category.Name == null || category.Name.Length == 0)
				throw new Exception("Invalid category name.");

			Database database = new Database();

			// The ID <> clause leaves out the category being renamed, so keeping its current name
			// passes, while taking another category's name fails.
			string commandText = "SELECT COUNT(Name) FROM HL_Category WHERE Name = '" + category.Name.Replace("'","''") + "' AND ID <> " + category.ID + ";";
			if (database.ExecuteScalar(commandText).ToString() != "0")
			{
				database.Dispose();
				throw new Exception("Category name already exist.");
			}

			// If no row has this ID, the UPDATE affects nothing and no error is raised.
			commandText = "UPDATE HL_Category SET Name = '" + category.Name.Replace("'","''") + "' WHERE ID = " + category.ID + ";";
			database.ExecuteNonQuery(commandText);
			database.Dispose();
		}

		/// <summary>
		/// Adds a website to a category.
		/// </summary>
		/// <param name="categoryId">The category ID.</param>
		/// <param name="userId">The website owner ID.</param>
		/// <param name="websiteId">The website ID.</param>
		public void AddWebsiteToCategory(int categoryId, int userId, int websiteId)
		{
			if (categoryId < 1)
				throw new Exception("Invalid category ID.");
			if (userId < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (websiteId < Website.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");

			Database database = new Database();

			// Deleting the website's existing link first makes this call a replacement rather than
			// an addition. The delete matches only on UserID and WebsiteID, whatever category was
			// linked before.
			string commandText = "DELETE FROM HL_WebsiteCategory WHERE UserID = " + userId + " AND WebsiteID = " + websiteId + ";";
			database.ExecuteNonQuery(commandText);

			commandText = "INSERT INTO HL_WebsiteCategory(UserID,WebsiteID,CategoryID) VALUES(" + userId + "," + websiteId + "," + categoryId + ");";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		/// <summary>
		/// Adds a website to a category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="website">The website.</param>
		public void AddWebsiteToCategory(Category category, Website website)
		{
			// Follows the same steps as the ID overload, taking the IDs from the two objects. Both
			// objects are null-checked before any of their properties are read.
			if (category == null)
				throw new ArgumentNullException();
			if (website == null)
				throw new ArgumentNullException();
			if (category.ID < 1)
				throw new Exception("Invalid category ID.");
			if (website.UserID < Website.MIN_USER_ID)
				throw new Exception("Invalid user ID.");
			if (website.ID < Website.MIN_WEBSITE_ID)
				throw new Exception("Invalid website ID.");

			Database database = new Database();

			string commandText = "DELETE FROM HL_WebsiteCategory WHERE UserID = " + website.UserID + " AND WebsiteID = " + website.ID + ";";
			database.ExecuteNonQuery(commandText);

			commandText = "INSERT INTO HL_WebsiteCategory(UserID,WebsiteID,CategoryID) VALUES(" + website.UserID + "," + website.ID + "," + category.ID + ");";
			database.ExecuteNonQuery(commandText);

			database.Dispose();
		}

		/// <summary>
		/// Gets a category.
		/// </summary>
		/// <param name="categoryId">The category ID.</param>
		/// <returns>The category.</returns>
		public Category GetCategory(int categoryId)
		{
			if (categoryId < 1)
				throw new Exception("Invalid category ID.");			

			Category category = null;

			string commandText = "SELECT Name FROM HL_Category WHERE ID = " + categoryId + ";";
			Database database = new Database();
			DataSet dataSet = database.ExecuteDataSet(commandText);

			// A missing row leaves category null, so an unknown ID returns null rather than
			// throwing. Only Name is read, and the ID is copied from the argument.
			if (dataSet != null && dataSet.Tables != null && dataSet.Tables[0].Rows.Count > 0)
			{
				category = new Category();
				category.ID = categoryId;
				category.Name = dataSet.Tables[0].Rows[0][0].ToString();
			}

			database.Dispose();
			return category;
		}
	}
}
