--[loadOriginal]
delete from w_v0580 where s_id = @s_id;
insert into w_v0580 (s_id, syori_ymd, sir_cd, hin_cd, suryo, sir_gaku)
select @s_id, t.syori_ymd, t.sir_cd, t.hin_cd, t.suryo, t.sir_gaku
  from sir_trn t join sir_mst s on s.sir_cd = t.sir_cd join hin_mst h on h.hin_cd = t.hin_cd
 where t.syori_ymd between @syori_ymd_fr and @syori_ymd_to
   and (@eig_cd = '' or t.eig_cd = @eig_cd)
   and (@nk_cond_panel = '' or t.nk_kbn = @nk_cond_panel)
   and (@sir_cat_cd = '' or s.sir_cat_cd = @sir_cat_cd)
   and (@hin_dcat_cd = '' or h.hin_dcat_cd = @hin_dcat_cd)
   and (@hin_cat_cd = '' or h.hin_cat_cd = @hin_cat_cd)
   and (@sir_cd = '' or t.sir_cd = @sir_cd)
   and (@hin_cd = '' or t.hin_cd = @hin_cd);
--[grdList]
select k.code as sir_cd, max(k.name) as sir_nm, sum(w.suryo) as suryo, sum(w.sir_gaku) as sir_gaku
  from w_v0580 w, sum_key(@sum_kbn, w.sir_cd, w.hin_cd) k
 where w.s_id = @s_id
 group by k.code
 order by k.code;
