--[01]
select w.sir_cd, s.sir_nm, sum(w.suryo) as suryo, sum(w.sir_gaku) as sir_gaku
  from w_v0580 w join sir_mst s on s.sir_cd = w.sir_cd
 where w.s_id = @s_id
 group by w.sir_cd, s.sir_nm
 order by w.sir_cd;
