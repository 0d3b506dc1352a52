-- AdStation schema for MariaDB: every HL_ table and column that the SQL under src/ reads or writes.

DROP TABLE IF EXISTS HL_Role, HL_User, HL_UserRole, HL_UserProfile, HL_UserExtraInfo, HL_PublisherOption,
	HL_Website, HL_WebsiteCategory, HL_Category, HL_AdZone, HL_AdUnit, HL_AdTemplate, HL_AdFormat,
	HL_CampaignGroup, HL_Campaign, HL_CampaignLocation, HL_CampaignTarget, HL_DefaultAd,
	HL_AdImpression, HL_AdClick, HL_AdClickConversion, HL_CountryTarget, HL_IpToCountry;

CREATE TABLE HL_Role (
	ID INT NOT NULL PRIMARY KEY,
	RoleName VARCHAR(50) NOT NULL
);

-- The rows match UserType.
INSERT INTO HL_Role(ID, RoleName) VALUES (1, 'Administrator'), (2, 'Advertiser'), (3, 'Publisher');

CREATE TABLE HL_User (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserName VARCHAR(100) NOT NULL,
	UserPassword VARCHAR(100) NOT NULL,
	Status INT NOT NULL
);

CREATE TABLE HL_UserRole (
	UserID INT NOT NULL PRIMARY KEY,
	RoleID INT NOT NULL
);

CREATE TABLE HL_UserProfile (
	UserID INT NOT NULL PRIMARY KEY,
	FullName VARCHAR(200),
	CompanyName VARCHAR(200),
	Address VARCHAR(255),
	City VARCHAR(100),
	State VARCHAR(100),
	ZipCode VARCHAR(20),
	Country VARCHAR(100),
	Email VARCHAR(200)
);

CREATE TABLE HL_UserExtraInfo (
	UserID INT NOT NULL PRIMARY KEY,
	TaxID VARCHAR(50),
	RevenueShare DOUBLE NOT NULL DEFAULT 0,
	AdCredit DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE HL_PublisherOption (
	UserID INT NOT NULL PRIMARY KEY,
	ApproveCampaign INT NOT NULL,
	ShowNetworkAd INT NOT NULL,
	ShowCategoryAd INT NOT NULL
);

CREATE TABLE HL_Website (
	UserID INT NOT NULL,
	ID INT NOT NULL,
	Name VARCHAR(200) NOT NULL,
	Description TEXT,
	URL VARCHAR(255),
	Status INT NOT NULL,
	Reason TEXT,
	PRIMARY KEY (UserID, ID)
);

CREATE TABLE HL_WebsiteCategory (
	UserID INT NOT NULL,
	WebsiteID INT NOT NULL,
	CategoryID INT NOT NULL,
	PRIMARY KEY (UserID, WebsiteID)
);

CREATE TABLE HL_Category (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(200) NOT NULL
);

CREATE TABLE HL_AdZone (
	UserID INT NOT NULL,
	WebsiteID INT NOT NULL,
	ID INT NOT NULL,
	Name VARCHAR(200) NOT NULL,
	Description TEXT,
	URL VARCHAR(255),
	AdUnitID INT NOT NULL,
	Status INT NOT NULL,
	Reason TEXT,
	MinimumCPC DOUBLE NOT NULL DEFAULT 0,
	MinimumCPM DOUBLE NOT NULL DEFAULT 0,
	MinimumCPD DOUBLE NOT NULL DEFAULT 0,
	PRIMARY KEY (UserID, WebsiteID, ID)
);

CREATE TABLE HL_AdUnit (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(200) NOT NULL,
	TemplateID INT NOT NULL,
	Template TEXT,
	Options TEXT,
	Width INT NOT NULL DEFAULT 0,
	Height INT NOT NULL DEFAULT 0
);

CREATE TABLE HL_AdTemplate (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(200) NOT NULL,
	Template TEXT,
	AdFormatID INT NOT NULL
);

CREATE TABLE HL_AdFormat (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(200) NOT NULL,
	FieldDefinition TEXT,
	LinkField INT NOT NULL DEFAULT 0
);

CREATE TABLE HL_CampaignGroup (
	UserID INT NOT NULL,
	ID INT NOT NULL,
	Name VARCHAR(200),
	Status INT NOT NULL,
	PRIMARY KEY (UserID, ID)
);

CREATE TABLE HL_Campaign (
	UserID INT NOT NULL,
	ID INT NOT NULL,
	GroupID INT NOT NULL,
	Name VARCHAR(200),
	Advertisement TEXT,
	Quantity INT NOT NULL DEFAULT 0,
	StartDate DATE,
	EndDate DATE,
	CampaignType INT NOT NULL,
	MaximumBid DOUBLE NOT NULL DEFAULT 0,
	AdFormatID INT NOT NULL,
	CreationDate DATETIME,
	Status INT NOT NULL,
	Reason TEXT,
	PRIMARY KEY (UserID, ID)
);

CREATE TABLE HL_CampaignLocation (
	UserID INT NOT NULL,
	CampaignID INT NOT NULL,
	LocationType INT NOT NULL,
	CategoryID INT NOT NULL DEFAULT 0,
	WebsiteOwnerID INT NOT NULL DEFAULT 0,
	WebsiteID INT NOT NULL DEFAULT 0,
	ZoneID INT NOT NULL DEFAULT 0,
	CampaignValue DOUBLE NOT NULL DEFAULT 0,
	CampaignCommission DOUBLE NOT NULL DEFAULT 0,
	Status INT NOT NULL,
	Reason TEXT
);

CREATE TABLE HL_CampaignTarget (
	UserID INT NOT NULL,
	CampaignID INT NOT NULL,
	TargetType INT NOT NULL,
	TargetID INT NOT NULL
);

CREATE TABLE HL_DefaultAd (
	UserID INT NOT NULL,
	ID INT NOT NULL,
	Name VARCHAR(200),
	AdType INT NOT NULL,
	Content TEXT,
	PRIMARY KEY (UserID, ID)
);

CREATE TABLE HL_AdImpression (
	WebsiteOwnerID INT NOT NULL,
	WebsiteID INT NOT NULL,
	ZoneID INT NOT NULL,
	CampaignOwnerID INT NOT NULL,
	CampaignID INT NOT NULL,
	AdUnitID INT NOT NULL,
	ClientIP VARCHAR(45),
	ImpressionDate DATE NOT NULL
);

CREATE TABLE HL_AdClick (
	WebsiteOwnerID INT NOT NULL,
	WebsiteID INT NOT NULL,
	ZoneID INT NOT NULL,
	CampaignOwnerID INT NOT NULL,
	CampaignID INT NOT NULL,
	AdUnitID INT NOT NULL,
	ClientIP VARCHAR(45),
	ClickDate DATE NOT NULL,
	ClickValue DOUBLE NOT NULL DEFAULT 0,
	ClickCommission DOUBLE NOT NULL DEFAULT 0
);

-- ConversionTracker inserts without column names: the nine columns in the order it writes them.
CREATE TABLE HL_AdClickConversion (
	WebsiteOwnerID INT NOT NULL,
	WebsiteID INT NOT NULL,
	ZoneID INT NOT NULL,
	CampaignOwnerID INT NOT NULL,
	CampaignID INT NOT NULL,
	AdUnitID INT NOT NULL,
	ClickDate DATE NOT NULL,
	ConversionDate DATE NOT NULL,
	ConversionValue DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE HL_CountryTarget (
	ID INT NOT NULL PRIMARY KEY,
	Name VARCHAR(100) NOT NULL
);

CREATE TABLE HL_IpToCountry (
	StartIP BIGINT UNSIGNED NOT NULL,
	EndIP BIGINT UNSIGNED NOT NULL,
	Name VARCHAR(100) NOT NULL
);
