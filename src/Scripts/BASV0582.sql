--[grdList]
select y.hin_cd, h.hin_nm, y.sir_cd, s.sir_nm, y.tanka, y.nyuko_su, y.yotei_su - y.nyuko_su as zan_su
  from sir_yoyaku y left join hin_mst h on h.hin_cd = y.hin_cd left join sir_mst s on s.sir_cd = y.sir_cd
 where y.syotei_ymd between @syori_ymd_fr and @syori_ymd_to
   and (@sir_cd = '' or y.sir_cd = @sir_cd)
 order by y.hin_cd, y.sir_cd, y.syotei_ymd;
--[getYoteiFields]
select distinct syotei_ymd, substr(syotei_ymd, 5, 2) || '/' || substr(syotei_ymd, 7, 2) as syotei_ymd_nm
  from sir_yoyaku
 where syotei_ymd between @syori_ymd_fr and @syori_ymd_to
 order by syotei_ymd;
--[getYoteiValue]
select 'yotei_' || syotei_ymd || '-' || hin_cd as key, hin_cd, sum(yotei_su) as val_suryo
  from sir_yoyaku
 where syotei_ymd between @syori_ymd_fr and @syori_ymd_to
   and (@sir_cd = '' or sir_cd = @sir_cd)
 group by syotei_ymd, hin_cd;
