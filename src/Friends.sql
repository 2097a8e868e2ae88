-- Friends.dat, the address book that FormGMail syncs: the tables and columns the program reads
-- and writes. The build makes Friends.dat from this file where it is missing.
CREATE TABLE FriendsList (
    uID INTEGER PRIMARY KEY AUTOINCREMENT,
    uSerial VARCHAR(20),
    uName VARCHAR(20),
    uSex INTEGER,
    uBirth DATETIME,
    uMobilePhone VARCHAR(255),
    uHomePhone VARCHAR(255),
    uWorkPhone VARCHAR(255),
    uWorkFax VARCHAR(255),
    uQQNum VARCHAR(255),
    uMSN VARCHAR(255),
    uEmail VARCHAR(255),
    uJob VARCHAR(50),
    uDuty VARCHAR(20),
    uGroupRootID INTEGER,
    uGroupSubID INTEGER,
    uMark TEXT,
    uPicture BLOB,
    uPicExt VARCHAR(20),
    uRecordStatus INTEGER,
    uCreateTime DATETIME,
    uUpdateTime DATETIME,
    uNamePyAll VARCHAR(255),
    uNamePyHead VARCHAR(255),
    uAddress VARCHAR(255),
    uZipCode VARCHAR(50),
    uNickName VARCHAR(20),
    uSmartPhone VARCHAR(255),
    uPersonalEmail VARCHAR(255),
    uPersonalCountry VARCHAR(255),
    uPersonalProvince VARCHAR(255),
    uPersonalCity VARCHAR(255),
    uPersonalStreet VARCHAR(255),
    uPersonalZipCode VARCHAR(255),
    uPersonalWebsite VARCHAR(255),
    uPersonalSpouse VARCHAR(255),
    uPersonalChildren VARCHAR(255),
    uAnniversary DATETIME,
    uDepartment VARCHAR(255),
    uWorkCountry VARCHAR(255),
    uWorkProvince VARCHAR(255),
    uWorkCity VARCHAR(255),
    uWorkWebsite VARCHAR(255),
    uVisitCount INTEGER,
    uJobPyHead VARCHAR(255),
    uBirthLunar DATETIME,
    uAnniversaryLunar DATETIME,
    uViewLevel INTEGER,
    uGoogleContactID VARCHAR(255)
);

CREATE TABLE Bookmarks (
    bBookmarkID INTEGER PRIMARY KEY AUTOINCREMENT,
    bBookmarkName VARCHAR(255),
    bBookmarkParent INTEGER,
    bBookmarkCreateDateTime DATETIME,
    bBookmarkUpdateDateTime DATETIME,
    bBookmarkGoogleID VARCHAR(255)
);

CREATE TABLE BookmarkFriLst (
    bBookmarkID INTEGER,
    bFriendsID INTEGER
);

CREATE TABLE Sex (
    sSexID INTEGER PRIMARY KEY
);

CREATE TABLE GroupsRoot (
    gGroupRootID INTEGER PRIMARY KEY
);

CREATE TABLE GroupsSub (
    gGroupSubID INTEGER,
    gGroupRootID INTEGER
);

-- The ids that the download gives each contact it inserts (uSex 2, uGroupRootID 0,
-- uGroupSubID 1), so that the upload's join finds those rows.
INSERT INTO Sex (sSexID) VALUES (2);
INSERT INTO GroupsRoot (gGroupRootID) VALUES (0);
INSERT INTO GroupsSub (gGroupSubID, gGroupRootID) VALUES (1, 0);
