-- Schema of the logs database, generated once from its Entity Framework model (ObjectContext.CreateDatabaseScript).
create table [dbo].[Log] (
    [LogId] [int] not null identity,
    [Logged] [datetime] not null,
    [Severity] [nvarchar](50) not null,
    [Category] [nvarchar](255) not null,
    [Message] [nvarchar](max) null,
    [Exception] [nvarchar](max) null,
    primary key ([LogId])
);
