-- Stand-in for outside code: the framework's own tables, and the sign-in stand-in's seed.
create table if not exists ZZSQL (SQL_CODE text primary key, SQL_TEXT text not null);
create table if not exists ZZLIVE (LIVE_BLOCK text primary key, LOGON_ID text not null, LOGON_LANG text not null default '');
create table if not exists ZZDOCSPERM (UID_CODE text, LOGON_ID text, RIGHT_CODE text, primary key (UID_CODE, LOGON_ID, RIGHT_CODE));
create table if not exists ZZDATAPERM (LOGON_ID text, TABLE_NAME text,
  SECURITY_CODE1 text, SECURITY_CODE2 text, SECURITY_CODE3 text, SECURITY_CODE4 text, SECURITY_CODE5 text, SECURITY_CODE6 text,
  SECURITY_RIGHT integer, primary key (LOGON_ID, TABLE_NAME));
create table if not exists ZZDEFAULT (UID_CODE text, COLUMN_NAME text, DEFAULT_VALUE text, primary key (UID_CODE, COLUMN_NAME));
create table if not exists ZZSETTING (SETTING_CODE text primary key, SETTING_VALUE text);
create table if not exists ZZCDF (UID_CODE text, CDF_CODE text, CDF_TP_CODE text, CDF_LENGTH integer, DECIMAL_POINT integer,
  STATUS_CODE text, COLUMN_NULLABLE text, LABEL_ID text, CDF_NAME01 text, ORDINAL integer, primary key (UID_CODE, CDF_CODE));

-- The live block LOCAL: a logon with every right on UID02152A.
insert into ZZLIVE (LIVE_BLOCK, LOGON_ID, LOGON_LANG) values ('LOCAL', 'ADMIN', 'EN') on conflict do nothing;
insert into ZZDOCSPERM (UID_CODE, LOGON_ID, RIGHT_CODE)
  select 'UID02152A', 'ADMIN', r from unnest(array['ACCESS', 'ADDNEW', 'UPDATE', 'DELETE', 'SECURITY_CODE']) r on conflict do nothing;
