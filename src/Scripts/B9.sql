--[01]
select w.sir_cd, s.sir_nm, substr(w.syori_ymd, 1, 6) as ym, sum(w.suryo) as suryo, sum(w.sir_gaku) as sir_gaku
  from w_v0581 w join sir_mst s on s.sir_cd = w.sir_cd
 where w.s_id = @s_id
 group by w.sir_cd, s.sir_nm, substr(w.syori_ymd, 1, 6)
 order by w.sir_cd, ym;
