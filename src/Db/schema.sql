-- コード(設定値・帳票種別・分類名)とメッセージ
create table code_mst (code_sybt text, code text, name text, primary key (code_sybt, code));
create table msg_mst (msg_id text primary key, msg_text text, msg_btn text);
-- 仕入先・品目
create table sir_mst (sir_cd text primary key, sir_nm text, sir_cat_cd text);
create table hin_mst (hin_cd text primary key, hin_nm text, hin_dcat_cd text, hin_mcat_cd text, hin_cat_cd text);
-- 仕入(nk_kbn 値決め: 1 済、0 未)と仕入予約
create table sir_trn (eig_cd text, syori_ymd char(8), sir_cd text, hin_cd text, suryo numeric, tanka numeric,
    sir_gaku numeric, nk_kbn char(1) default '1');
create table sir_yoyaku (hin_cd text, sir_cd text, syotei_ymd char(8), yotei_su numeric, nyuko_su numeric default 0, tanka numeric);
-- 0580・0581の作業テーブル(セッションs_idごと、mon_noは対象月からの月数1～12)
create table w_v0580 (s_id text, syori_ymd char(8), sir_cd text, hin_cd text, suryo numeric, sir_gaku numeric);
create table w_v0581 (s_id text, syori_ymd char(8), sir_cd text, hin_cd text, suryo numeric, sir_gaku numeric, mon_no int);

-- 集計区分(hdcat 品大分類、hmcat 品中分類、hcat 品区分、hin 品目、tcat 仕入先分類、他は仕入先)のコードと名称
create function sum_key(kbn text, sir text, hin text) returns table (code text, name text) as $$
    select k.code, coalesce(c.name, case kbn when 'hin' then h.hin_nm when 'sir' then s.sir_nm else '' end)
      from sir_mst s, hin_mst h,
           lateral (select case kbn when 'hdcat' then h.hin_dcat_cd when 'hmcat' then h.hin_mcat_cd
                    when 'hcat' then h.hin_cat_cd when 'hin' then h.hin_cd when 'tcat' then s.sir_cat_cd
                    else s.sir_cd end as code) k
      left join code_mst c on c.code = k.code
           and c.code_sybt = case kbn when 'hdcat' then '14' when 'hmcat' then '15' when 'hcat' then '05' when 'tcat' then '45' end
     where s.sir_cd = sir and h.hin_cd = hin
$$ language sql stable;
