-- Database schema of the site (SQL Server T-SQL). The columns are those the code reads and writes.
-- Batches are separated by lines holding only GO.

create table zenravel_webconfig (
    id int identity(1,1) primary key,
    qth8Name nvarchar(100) not null default (''),
    qth8Title nvarchar(255) not null default (''),
    qth8Link nvarchar(max) not null default (''),
    qth8Link1 nvarchar(max) not null default (''),
    qth8Domain nvarchar(100) not null default (''),
    qth8City nvarchar(50) not null default (''),
    qth8Keywords nvarchar(255) not null default (''),
    qth8Description nvarchar(500) not null default (''),
    qth8Sitesay nvarchar(max) not null default (''),
    qth8Sitesay1 nvarchar(max) not null default (''),
    qth8qq nvarchar(50) not null default (''),
    qth8tel nvarchar(50) not null default (''),
    qth8stat nvarchar(max) not null default (''),
    qth8about nvarchar(max) not null default (''),
    qth8ipc nvarchar(100) not null default (''),
    qth8Address nvarchar(255) not null default (''),
    qth8Email nvarchar(100) not null default (''),
    qth8ad1 nvarchar(max) not null default (''),
    qth8ad2 nvarchar(max) not null default (''),
    qth8ad3 nvarchar(max) not null default (''),
    qth8ad4 nvarchar(max) not null default (''),
    qth8ad5 nvarchar(max) not null default (''),
    qth8ad6 nvarchar(max) not null default (''),
    qth8ad7 nvarchar(max) not null default (''),
    qth8ad8 nvarchar(max) not null default (''),
    qth8ad9 nvarchar(max) not null default (''),
    qth8s1 nvarchar(255) not null default (''),
    qth8s2 nvarchar(255) not null default (''),
    qth8s3 nvarchar(255) not null default (''),
    qth8s4 nvarchar(255) not null default (''),
    qth8s5 nvarchar(255) not null default (''),
    qth8s6 nvarchar(255) not null default (''),
    qth8s7 nvarchar(255) not null default (''),
    qth8s8 nvarchar(255) not null default (''),
    qth8s9 nvarchar(255) not null default (''),
    qth8s10 nvarchar(255) not null default (''),
    qth8s11 nvarchar(max) not null default (''),
    qth8s12 nvarchar(max) not null default (''),
    qth8s13 nvarchar(max) not null default (''),
    qth8s14 nvarchar(255) not null default (''),
    qth8s15 nvarchar(255) not null default (''),
    qth8Vali nvarchar(max) not null default (''),
    qth8DynamicForm nvarchar(max) not null default (''),
    qth8TelNumber nvarchar(max) not null default (''),
    qth8Word nvarchar(max) not null default ('')
);
GO

create table zenravel_admin (
    id int identity(1,1) primary key,
    username nvarchar(50) not null default (''),
    password nvarchar(50) not null default ('')
);
GO

create table zenravel_user_list (
    id int identity(1,1) primary key,
    zenravel_user_name nvarchar(50) not null default (''),
    zenravel_pass_word nvarchar(50) not null default (''),
    zenravel_email nvarchar(100) not null default (''),
    zenravel_Link nvarchar(max) not null default (''),
    zenravel_Reg_Ip nvarchar(50) not null default (''),
    zenravel_Login_Ip nvarchar(50) not null default (''),
    zenravel_name nvarchar(100) not null default (''),
    zenravel_pic nvarchar(255) not null default (''),
    zenravel_sort int not null default (0),
    zenravel_sort_1 int not null default (0),
    zenravel_sort_2 nvarchar(500) not null default (''),
    zenravel_sort_3 nvarchar(500) not null default (''),
    zenravel_address nvarchar(50) not null default (''),
    zenravel_address_1 nvarchar(255) not null default (''),
    zenravel_city nvarchar(50) not null default (''),
    zenravel_qq nvarchar(50) not null default (''),
    zenravel_phone nvarchar(50) not null default (''),
    zenravel_tel nvarchar(50) not null default (''),
    zenravel_faxes nvarchar(50) not null default (''),
    zenravel_about nvarchar(max) not null default (''),
    zenravel_businesshours nvarchar(100) not null default (''),
    zenravel_keysword nvarchar(255) not null default (''),
    zenravel_url nvarchar(255) not null default (''),
    zenravel_video nvarchar(255) not null default (''),
    zenravel_top_pic nvarchar(255) not null default (''),
    zenravel_bg_pic nvarchar(255) not null default (''),
    zenravel_page_style nvarchar(50) not null default ('0'),
    zenravel_web_index nvarchar(max) not null default (''),
    zenravel_Domain nvarchar(500) not null default (''),
    zenravel_DomainDate datetime not null default (getdate()),
    zenravel_vip int not null default (0),
    zenravel_vstart_date datetime not null default (getdate()),
    zenravel_vover_date datetime not null default (getdate()),
    power int not null default (1),
    zenravel_kill int not null default (0),
    zenravel_reviewcount int not null default (0),
    zenravel_num int not null default (0),
    point int not null default (0),
    zenravel_today_Point int not null default (0),
    zenravel_today_Date int not null default (0),
    zenravel_date datetime not null default (getdate()),
    zenravel_over_date datetime not null default (getdate())
);
GO

create table zenravel_biztemp (
    id int identity(1,1) primary key,
    zenravel_mid int not null default (0),
    zenravel_sort int not null default (0),
    zenravel_sort_1 int not null default (0),
    zenravel_address nvarchar(50) not null default ('0'),
    zenravel_vip int not null default (0),
    power int not null default (1),
    zenravel_name nvarchar(100) not null default (''),
    zenravel_pic nvarchar(255) not null default (''),
    zenravel_kill int not null default (0),
    zenravel_reviewcount int not null default (0),
    zenravel_url nvarchar(255) not null default (''),
    zenravel_about nvarchar(max) not null default (''),
    zenravel_user_name nvarchar(50) not null default (''),
    zenravel_address_1 nvarchar(255) not null default ('')
);
GO

create table zenravel_mess (
    id int identity(1,1) primary key,
    title nvarchar(255) not null default (''),
    content nvarchar(max) not null default (''),
    name nvarchar(50) not null default (''),
    price float not null default (0),
    pic nvarchar(255) not null default (''),
    tel nvarchar(50) not null default (''),
    phone nvarchar(50) not null default (''),
    qq nvarchar(50) not null default (''),
    address nvarchar(50) not null default (''),
    sort int not null default (0),
    sort1 int not null default (0),
    sortname nvarchar(50) not null default (''),
    sortname1 nvarchar(50) not null default (''),
    power bit not null default (0),
    topstate int not null default (0),
    topoverdate datetime not null default (getdate()),
    date datetime not null default (getdate()),
    overdate datetime not null default (getdate()),
    tpoint int not null default (0),
    comment int not null default (0),
    url nvarchar(255) not null default (''),
    searchText nvarchar(400) not null default (''),
    adminpassword nvarchar(50) not null default ('')
);
GO

create table zenravel_review (
    id int identity(1,1) primary key,
    mid int not null default (0),
    content nvarchar(max) not null default (''),
    ip nvarchar(50) not null default (''),
    date datetime not null default (getdate()),
    power int not null default (0)
);
GO

create table zenravel_bizreview (
    id int identity(1,1) primary key,
    reviewBizId int not null default (0),
    reviewContent nvarchar(max) not null default (''),
    reviewRevert nvarchar(max) not null default (''),
    reviewDate datetime not null default (getdate()),
    reviewIp nvarchar(50) not null default (''),
    reviewSort int not null default (1),
    power int not null default (0)
);
GO

create table zenravel_user_mess (
    id int identity(1,1) primary key,
    uid int not null default (0),
    mess nvarchar(max) not null default (''),
    msdate datetime not null default (getdate()),
    ip nvarchar(50) not null default ('')
);
GO

create table zenravel_commodity (
    id int identity(1,1) primary key,
    uid int not null default (0),
    title nvarchar(255) not null default (''),
    content nvarchar(max) not null default (''),
    sort nvarchar(50) not null default (''),
    sort1 int not null default (0),
    sort2 int not null default (0),
    pic_path nvarchar(255) not null default (''),
    pic_path1 nvarchar(255) not null default (''),
    pic_path2 nvarchar(255) not null default (''),
    pic_path3 nvarchar(255) not null default (''),
    price float not null default (0),
    ip nvarchar(50) not null default (''),
    messsort int not null default (1),
    num int not null default (0),
    ms_date datetime not null default (getdate())
);
GO

create table zenravel_sort (
    id int identity(1,1) primary key,
    sortid int not null default (0),
    sortname nvarchar(50) not null default (''),
    sortorder int null
);
GO

create table zenravel_bizsort (
    id int identity(1,1) primary key,
    sortid int not null default (0),
    sortname nvarchar(50) not null default (''),
    sortorder int null
);
GO

create table zenravel_city (
    id int identity(1,1) primary key,
    qth8TopId int not null default (0),
    qth8Name nvarchar(50) not null default (''),
    qth8Order int null
);
GO

create table zenravel_keysword (
    id int identity(1,1) primary key,
    zenravel_keysword nvarchar(50) not null default (''),
    zenravel_ip nvarchar(50) not null default (''),
    zenravel_date datetime not null default (getdate()),
    zenravel_num int not null default (0),
    zenravel_u int not null default (0)
);
GO
