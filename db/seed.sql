-- Starting data: the site settings, one administrator (admin / admin888), cities and categories.
-- Batches are separated by lines holding only GO.
-- The parent ids below (qth8TopId, sortid) are the identity values of a fresh database.

insert into zenravel_webconfig (qth8Name, qth8Title, qth8Domain, qth8City, qth8Keywords, qth8Description, qth8Sitesay, qth8Sitesay1, qth8about, qth8Email,
    qth8s1, qth8s2, qth8s3, qth8s4, qth8s5, qth8s6, qth8s7, qth8s8, qth8s9, qth8s10, qth8s11, qth8s12, qth8s13, qth8s14, qth8s15)
values (N'示例分类信息网', N'示例分类信息网 - 本地分类信息与商家黄页', 'localhost', N'示例市', N'分类信息,商家黄页', N'示例市本地分类信息与商家黄页', N'欢迎访问示例分类信息网', N'发布信息请遵守法律法规', N'示例分类信息网是本地分类信息与商家黄页网站。', 'admin@localhost',
    '20', '3', '1', '30', '1', '1024', '0', '0', '30', '0', '', '', '', '0', '1');
GO

insert into zenravel_admin (username, password) values ('admin', '469e80d32c0559f8');
GO

insert into zenravel_city (qth8TopId, qth8Name) values (0, N'城东区');
insert into zenravel_city (qth8TopId, qth8Name) values (0, N'城西区');
insert into zenravel_city (qth8TopId, qth8Name) values (1, N'东湖街道');
insert into zenravel_city (qth8TopId, qth8Name) values (2, N'西山街道');
update zenravel_city set qth8Order=id where qth8Order is null;
GO

insert into zenravel_sort (sortid, sortname) values (0, N'房屋租售');
insert into zenravel_sort (sortid, sortname) values (0, N'招聘求职');
insert into zenravel_sort (sortid, sortname) values (1, N'房屋出租');
insert into zenravel_sort (sortid, sortname) values (1, N'二手房');
insert into zenravel_sort (sortid, sortname) values (2, N'招聘');
insert into zenravel_sort (sortid, sortname) values (2, N'求职');
update zenravel_sort set sortorder=id where sortorder is null;
GO

insert into zenravel_bizsort (sortid, sortname) values (0, N'餐饮美食');
insert into zenravel_bizsort (sortid, sortname) values (0, N'生活服务');
insert into zenravel_bizsort (sortid, sortname) values (1, N'中餐');
insert into zenravel_bizsort (sortid, sortname) values (1, N'快餐');
insert into zenravel_bizsort (sortid, sortname) values (2, N'家政');
insert into zenravel_bizsort (sortid, sortname) values (2, N'维修');
update zenravel_bizsort set sortorder=id where sortorder is null;
GO
