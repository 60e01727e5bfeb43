-- msglist database: the accounts of the shops and their customer lists
-- run with: sqlcmd -S localhost\SQLEXPRESS -U sa -P <password> -i msglist.sql
IF DB_ID('msglist') IS NULL CREATE DATABASE msglist
GO
USE msglist
GO
CREATE TABLE dbo.Account (
    AccountID varchar(50) NOT NULL PRIMARY KEY,
    C varchar(200) NULL,
    Locked bit NULL,
    Special_Event datetime NULL,
    Test_Account bit NULL,
    Owner_FName nvarchar(100) NULL,
    Owner_LName nvarchar(100) NULL,
    Owner_Email nvarchar(200) NULL,
    Owner_Phone varchar(50) NULL,
    Owner_BusinessName nvarchar(200) NULL,
    Owner_Address nvarchar(400) NULL,
    Owner_UserName nvarchar(200) NULL,
    Owner_Password nvarchar(200) NULL,
    Number_On_Account varchar(50) NULL,
    Default_Language varchar(20) NULL,
    Default_RealTime_Log bit NULL,
    Business_Tag nvarchar(400) NULL
)
GO
CREATE TABLE dbo.Customer (
    ID varchar(50) NOT NULL PRIMARY KEY,
    First_Name nvarchar(100) NULL,
    Last_Name nvarchar(100) NULL,
    Phone varchar(50) NULL,
    Email nvarchar(200) NULL,
    Birthday date NULL,
    Address nvarchar(400) NULL,
    City nvarchar(100) NULL,
    State nvarchar(50) NULL,
    Zip varchar(20) NULL,
    Last_Time_Sent datetime NULL,
    Default_Sent bit NULL,
    OwnerAccountID varchar(50) NULL,
    Customer_Tag nvarchar(400) NULL
)
GO
