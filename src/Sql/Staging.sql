CREATE SCHEMA [storefront]
GO
CREATE TABLE [storefront].[StagingDocuments] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Key] NVARCHAR(450) NOT NULL,
    [Type] INT NOT NULL,
    [Group] NVARCHAR(200) NOT NULL,
    [Set] INT NOT NULL,
    [CreatedUtc] DATETIME2 NOT NULL,
    [Data] NVARCHAR(MAX) NOT NULL
)
GO
CREATE TABLE [storefront].[StagingDocumentProcesses] (
    [StagingId] INT NOT NULL,
    [ProcessName] NVARCHAR(200) NOT NULL
)
GO
CREATE TABLE [storefront].[ModuleSets] (
    [Group] NVARCHAR(200) NOT NULL,
    [Set] INT NOT NULL,
    [CreatedUtc] DATETIME2 NOT NULL
)
GO
CREATE TABLE [storefront].[ModuleSetProcesses] (
    [Group] NVARCHAR(200) NOT NULL,
    [Set] INT NOT NULL,
    [ModuleName] NVARCHAR(200) NOT NULL
)
