CREATE TABLE Category (
    Id int NOT NULL PRIMARY KEY,
    CategoryCode nvarchar(50) NOT NULL,
    CategoryName nvarchar(100) NOT NULL
);
CREATE TABLE Product (
    Id int NOT NULL PRIMARY KEY,
    ProductCode nvarchar(50) NOT NULL,
    ProductName nvarchar(100) NOT NULL,
    Description nvarchar(4000),
    CategoryID int NOT NULL
);
