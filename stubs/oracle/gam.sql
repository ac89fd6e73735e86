-- The tables of the stand-in for the Oracle server as the release before this upgrade left them,
-- with a few rows each, and the catalog views that the upgrade's checks read.
CREATE TABLE Repository (RepId NUMERIC(9) NOT NULL PRIMARY KEY, RepUserSessionCacheTimeout NUMERIC(4),
   RepUserTimeToUnblock NUMERIC(4), RepUserRecPwdKeyTimeOut NUMERIC(4), RepUserActTimeOut NUMERIC(4));
INSERT INTO Repository VALUES (1, 60, 30, 1440, 2880), (2, 120, 60, 720, 1440);

CREATE TABLE "Session" (SesToken NVARCHAR(254) NOT NULL PRIMARY KEY, RepId NUMERIC(9), UserGUID NCHAR(40),
   OpeSysId NUMERIC(4), SesExtToken NVARCHAR(254), SesSts NCHAR(1), SesType NCHAR(1), SesAppId NUMERIC(12),
   SesRefreshToken NVARCHAR(254), SesAutTypeName NVARCHAR(60), SesDate DATE);
CREATE INDEX ISESSION ON "Session" (RepId, UserGUID);
CREATE INDEX ISESSION1 ON "Session" (SesExtToken);
INSERT INTO "Session" VALUES ('tok-1', 1, 'user-a', 1, '', 'A', 'W', 1, 'ref-1', 'local', '2026-01-05'),
   ('tok-2', 1, 'user-b', 2, '', 'A', 'W', 1, 'ref-2', 'local', '2026-02-10'),
   ('tok-3', 2, 'user-c', 1, 'tok-1', 'E', 'A', 2, '', 'oauth', '2026-03-15');

CREATE TABLE SecurityPolicy (SecPolId NUMERIC(9) NOT NULL PRIMARY KEY, SecPolFrecMinChangePwd NUMERIC(4),
   SecPolOauthTokenExpire NUMERIC(4), SecPolSesTimeOut NUMERIC(4));
INSERT INTO SecurityPolicy VALUES (1, 30, 3600, 1800);

CREATE TABLE SessionHistory (SesHisId NUMERIC(12) NOT NULL PRIMARY KEY);
INSERT INTO SessionHistory VALUES (1), (2), (3), (4);

CREATE TABLE "User" (UserGUID NCHAR(40) NOT NULL PRIMARY KEY);
INSERT INTO "User" VALUES ('user-a'), ('user-b'), ('user-c');

CREATE TABLE EventSuscription (EveSusId NUMERIC(12) NOT NULL PRIMARY KEY, RepId NUMERIC(9),
   EveSusEntity NVARCHAR(40), EveSusStatus NCHAR(1), EveSusDsc NVARCHAR(254));
CREATE INDEX UEVENTSUSCRIPTION ON EventSuscription (RepId, EveSusEntity);
INSERT INTO EventSuscription VALUES (1, 1, 'User', 'A', 'On user changes'), (2, 2, 'Role', 'D', 'On role changes');

CREATE TABLE AppPermission (RepId NUMERIC(9) NOT NULL, AppId NUMERIC(12) NOT NULL, AppPrmGUID NCHAR(40) NOT NULL,
   AppPrmName NVARCHAR(254), PRIMARY KEY (RepId, AppId, AppPrmGUID));
INSERT INTO AppPermission VALUES (1, 1, 'prm-1', 'Read orders'), (1, 1, 'prm-2', 'Write orders'), (2, 3, 'prm-3', 'Admin');

CREATE TABLE RoleAppPrm (RepId NUMERIC(9) NOT NULL, RoleId NUMERIC(12) NOT NULL, AppId NUMERIC(12) NOT NULL,
   AppPrmGUID NCHAR(40) NOT NULL, RoleAppPrmToken NVARCHAR(254) NOT NULL, AppPrmName NVARCHAR(254),
   PRIMARY KEY (RepId, RoleId, AppId, AppPrmGUID, RoleAppPrmToken));
INSERT INTO RoleAppPrm VALUES (1, 10, 1, 'prm-1', 't1', 'Read order'), (1, 10, 1, 'prm-2', 't1', 'Write orders'),
   (1, 11, 1, 'prm-1', 't2', NULL), (2, 12, 3, 'prm-3', 't3', 'Administer'), (2, 12, 3, 'prm-9', 't3', 'Gone');

CREATE TABLE UserAppPrm (RepId NUMERIC(9) NOT NULL, UserGUID NCHAR(40) NOT NULL, AppId NUMERIC(12) NOT NULL,
   AppPrmGUID NCHAR(40) NOT NULL, UserAppPrmToken NVARCHAR(254) NOT NULL, AppPrmName NVARCHAR(254),
   PRIMARY KEY (RepId, UserGUID, AppId, AppPrmGUID, UserAppPrmToken));
INSERT INTO UserAppPrm VALUES (1, 'user-a', 1, 'prm-1', 't1', 'Read'), (1, 'user-a', 1, 'prm-2', 't1', 'Write orders'),
   (1, 'user-b', 1, 'prm-2', 't2', NULL), (2, 'user-c', 3, 'prm-3', 't3', 'Admin'), (2, 'user-c', 3, 'prm-8', 't3', 'Old');

CREATE VIEW ALL_TABLES AS SELECT TABLE_NAME, TABLE_SCHEMA AS OWNER FROM information_schema.TABLES
   WHERE TABLE_TYPE = 'BASE TABLE';
CREATE VIEW ALL_VIEWS AS SELECT TABLE_NAME AS VIEW_NAME, TABLE_SCHEMA AS OWNER FROM information_schema.VIEWS;
CREATE VIEW ALL_TAB_COLUMNS AS SELECT TABLE_NAME, TABLE_SCHEMA AS OWNER, COLUMN_NAME FROM information_schema.COLUMNS;
