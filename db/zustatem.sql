-- ZUSTATEM, the states per language, and the screen's list query QID02152A.
create table if not exists ZUSTATEM (
  LANG_CODE text not null, STATE_CODE text not null, STATE_NAME text, STATE_XREF text,
  ZADD_DATE timestamp, ZADD_USER text, ZCHG_DATE timestamp, ZCHG_USER text,
  ZSECURITY_CODE1 text, ZSECURITY_CODE2 text, ZSECURITY_CODE3 text, ZSECURITY_CODE4 text, ZSECURITY_CODE5 text, ZSECURITY_CODE6 text,
  ZSECURITY_RIGHT integer,
  primary key (LANG_CODE, STATE_CODE));

insert into ZZSQL (SQL_CODE, SQL_TEXT) values ('QID02152A',
  'select ZUSTATEM.LANG_CODE, ZUSTATEM.STATE_CODE, ZUSTATEM.STATE_NAME, ZUSTATEM.STATE_XREF from ZUSTATEM') on conflict do nothing;
