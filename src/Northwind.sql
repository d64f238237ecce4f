-- Northwind schema for the DAL classes: the 11 tables, with columns and types from the models'
-- annotations and the DALs' column lists. No data.
CREATE TABLE [dbo].[Admin] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(50) NOT NULL,
    [PassWord] nvarchar(50) NULL,
    [Logins] int NULL,
    [LastTime] datetime NULL
);

CREATE TABLE [dbo].[Categories] (
    [CategoryID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CategoryName] nvarchar(15) NOT NULL,
    [Description] ntext NULL,
    [Picture] image NULL
);

CREATE TABLE [dbo].[Customers] (
    [CustomerID] nchar(5) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(40) NOT NULL,
    [PassWord] nvarchar(50) NULL,
    [ContactName] nvarchar(30) NULL,
    [ContactTitle] nvarchar(30) NULL,
    [Address] nvarchar(60) NULL,
    [City] nvarchar(15) NULL,
    [Region] nvarchar(15) NULL,
    [PostalCode] nvarchar(10) NULL,
    [Country] nvarchar(15) NULL,
    [Phone] nvarchar(24) NULL,
    [Fax] nvarchar(24) NULL
);

CREATE TABLE [dbo].[Employees] (
    [EmployeeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LastName] nvarchar(20) NOT NULL,
    [FirstName] nvarchar(10) NOT NULL,
    [Title] nvarchar(30) NULL,
    [TitleOfCourtesy] nvarchar(25) NULL,
    [BirthDate] datetime NULL,
    [HireDate] datetime NULL,
    [Address] nvarchar(60) NULL,
    [City] nvarchar(15) NULL,
    [Region] nvarchar(15) NULL,
    [PostalCode] nvarchar(10) NULL,
    [Country] nvarchar(15) NULL,
    [HomePhone] nvarchar(24) NULL,
    [Extension] nvarchar(4) NULL,
    [Photo] image NULL,
    [Notes] ntext NULL,
    [ReportsTo] int NULL,
    [PhotoPath] nvarchar(255) NULL
);

CREATE TABLE [dbo].[Orders] (
    [OrderID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerID] nchar(5) NULL,
    [EmployeeID] int NULL,
    [OrderDate] datetime NULL,
    [RequiredDate] datetime NULL,
    [ShippedDate] datetime NULL,
    [ShipVia] int NULL,
    [Freight] money NULL,
    [ShipName] nvarchar(40) NULL,
    [ShipAddress] nvarchar(60) NULL,
    [ShipCity] nvarchar(15) NULL,
    [ShipRegion] nvarchar(15) NULL,
    [ShipPostalCode] nvarchar(10) NULL,
    [ShipCountry] nvarchar(15) NULL
);

CREATE TABLE [dbo].[Order Details] (
    [OrderID] int NOT NULL,
    [ProductID] int NOT NULL,
    [UnitPrice] money NOT NULL,
    [Quantity] smallint NOT NULL,
    [Discount] real NOT NULL,
    PRIMARY KEY ([OrderID], [ProductID])
);

CREATE TABLE [dbo].[Products] (
    [ProductID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductName] nvarchar(40) NOT NULL,
    [SupplierID] int NULL,
    [CategoryID] int NULL,
    [QuantityPerUnit] nvarchar(20) NULL,
    [UnitPrice] money NULL,
    [UnitsInStock] smallint NULL,
    [UnitsOnOrder] smallint NULL,
    [ReorderLevel] smallint NULL,
    [Discontinued] bit NOT NULL
);

CREATE TABLE [dbo].[Region] (
    [RegionID] int NOT NULL PRIMARY KEY,
    [RegionDescription] nvarchar(50) NOT NULL
);

CREATE TABLE [dbo].[Shippers] (
    [ShipperID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(40) NOT NULL,
    [Phone] nvarchar(24) NULL
);

CREATE TABLE [dbo].[Suppliers] (
    [SupplierID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(40) NOT NULL,
    [ContactName] nvarchar(30) NOT NULL,
    [ContactTitle] nvarchar(30) NULL,
    [Address] nvarchar(60) NOT NULL,
    [City] nvarchar(15) NOT NULL,
    [Region] nvarchar(15) NULL,
    [PostalCode] nvarchar(10) NULL,
    [Country] nvarchar(15) NOT NULL,
    [Phone] nvarchar(24) NOT NULL,
    [Fax] nvarchar(24) NULL,
    [HomePage] ntext NULL
);

CREATE TABLE [dbo].[Territories] (
    [TerritoryID] nvarchar(20) NOT NULL PRIMARY KEY,
    [TerritoryDescription] nvarchar(50) NOT NULL,
    [RegionID] int NOT NULL
);
