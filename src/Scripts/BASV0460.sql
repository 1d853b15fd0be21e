--[grdList]
select t.syori_ymd, t.sir_cd, s.sir_nm, t.hin_cd, h.hin_nm, t.suryo, t.tanka, t.sir_gaku
  from sir_trn t left join sir_mst s on s.sir_cd = t.sir_cd left join hin_mst h on h.hin_cd = t.hin_cd
 where t.syori_ymd between @syori_ymd_fr and @syori_ymd_to
   and (@eig_cd = '' or t.eig_cd = @eig_cd)
   and (@dcat_cd = '' or h.hin_dcat_cd = @dcat_cd)
   and (@sir_cd = '' or t.sir_cd = @sir_cd)
 order by t.syori_ymd, t.sir_cd, t.hin_cd;
