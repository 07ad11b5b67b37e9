-- Tables the pages read and write, with the rows a fresh start needs.
CREATE TABLE Users (UserID INTEGER PRIMARY KEY, UserName TEXT NOT NULL UNIQUE, UserExp INTEGER NOT NULL DEFAULT 0);
CREATE TABLE DocPermission (UserID INTEGER PRIMARY KEY, UpdateAble INTEGER NOT NULL, DeleteAble INTEGER NOT NULL);
-- Template groups (Status 1) and templates (Status 2, ParentID the group).
CREATE TABLE DocModel (ID INTEGER PRIMARY KEY, ParentID INTEGER NOT NULL DEFAULT 0, DocName TEXT NOT NULL, AddTime DATETIME, AddUser TEXT, AllowGroup TEXT, Status INTEGER NOT NULL);
CREATE TABLE Model (ModelID INTEGER PRIMARY KEY, ModelName TEXT NOT NULL, TableName TEXT NOT NULL);
CREATE TABLE ModelField (FieldID INTEGER PRIMARY KEY, ModelID INTEGER NOT NULL, FieldName TEXT NOT NULL, FieldAlias TEXT NOT NULL, FieldType TEXT NOT NULL, Content TEXT NOT NULL DEFAULT '', IsNotNull INTEGER NOT NULL DEFAULT 0, OrderID INTEGER NOT NULL DEFAULT 0);
CREATE TABLE Node (NodeID INTEGER PRIMARY KEY, NodeName TEXT NOT NULL, ParentID INTEGER NOT NULL DEFAULT 0, ContentModel TEXT NOT NULL DEFAULT '');
-- One row per content item; ItemID is its row in the model's table.
CREATE TABLE CommonModel (GeneralID INTEGER PRIMARY KEY, NodeID INTEGER NOT NULL, ModelID INTEGER NOT NULL, TableName TEXT NOT NULL, ItemID INTEGER NOT NULL,
  Title TEXT NOT NULL, Inputer TEXT, CreateTime DATETIME, Status INTEGER NOT NULL DEFAULT 0, EliteLevel INTEGER NOT NULL DEFAULT 0, Hits INTEGER NOT NULL DEFAULT 0,
  InfoID TEXT, TagKey TEXT, TitleStyle TEXT, Subtitle TEXT, FirstNodeID INTEGER NOT NULL DEFAULT 0, ParentTree TEXT, TopImg TEXT, PdfLink TEXT);
CREATE TABLE C_Article (ID INTEGER PRIMARY KEY, content TEXT, author TEXT);
CREATE TABLE Sensitivity (Keyword TEXT NOT NULL);
CREATE TABLE Log (LogID INTEGER PRIMARY KEY, Title TEXT, ScriptName TEXT, Message TEXT, Category TEXT, Priority TEXT, PostString TEXT, UserName TEXT, UserIP TEXT, Timestamp DATETIME);
CREATE TABLE UserExpHis (ID INTEGER PRIMARY KEY, UserID INTEGER, Operator INTEGER, detail TEXT, score INTEGER, OperatorIP TEXT);

INSERT INTO Users (UserID, UserName) VALUES (1, 'admin');
INSERT INTO DocPermission VALUES (1, 1, 1);
INSERT INTO Model VALUES (1, '文章', 'C_Article');
INSERT INTO ModelField (ModelID, FieldName, FieldAlias, FieldType, IsNotNull, OrderID) VALUES
  (1, 'author', '作者', 'TextType', 1, 1),
  (1, 'content', '内容', 'MultipleHtmlType', 0, 2);
INSERT INTO Node VALUES (1, '新闻中心', 0, ''), (2, '公司新闻', 1, '');
INSERT INTO C_Article VALUES (1, '<p>欢迎使用文档中心</p>', '编辑部');
INSERT INTO CommonModel (GeneralID, NodeID, ModelID, TableName, ItemID, Title, Inputer, CreateTime, TitleStyle)
  VALUES (1, 2, 1, 'C_Article', 1, '第一篇文章', 'admin', '2026-01-05 09:30:00', 'color:#c00');
INSERT INTO DocModel VALUES
  (1, 0, '合同模板', '2026-01-05 09:00:00', 'admin', '1', 1),
  (2, 1, '采购合同', '2026-01-05 09:00:00', 'admin', '1', 2),
  (3, 1, '销售合同', '2026-01-05 09:00:00', 'admin', '1', 2);
INSERT INTO Sensitivity VALUES ('赌博');
