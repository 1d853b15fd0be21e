--[loadOriginal]
delete from w_v0581 where s_id = @s_id;
insert into w_v0581 (s_id, syori_ymd, sir_cd, hin_cd, suryo, sir_gaku, mon_no)
select @s_id, t.syori_ymd, t.sir_cd, t.hin_cd, t.suryo, t.sir_gaku,
       substr(t.syori_ymd, 1, 4)::int * 12 + substr(t.syori_ymd, 5, 2)::int
       - substr(@taisyo_ym, 1, 4)::int * 12 - substr(@taisyo_ym, 5, 2)::int + 1
  from sir_trn t join sir_mst s on s.sir_cd = t.sir_cd join hin_mst h on h.hin_cd = t.hin_cd
 where t.syori_ymd >= @taisyo_ym || '01'
   and t.syori_ymd < to_char(to_date(@taisyo_ym, 'YYYYMM') + interval '12 months', 'YYYYMMDD')
   and (@eig_cd = '' or t.eig_cd = @eig_cd)
   and (@nk_cond_panel = '' or t.nk_kbn = @nk_cond_panel)
   and (@sir_cat_cd = '' or s.sir_cat_cd = @sir_cat_cd)
   and (@hin_dcat_cd = '' or h.hin_dcat_cd = @hin_dcat_cd)
   and (@hin_cat_cd = '' or h.hin_cat_cd = @hin_cat_cd)
   and (@sir_cd = '' or t.sir_cd = @sir_cd)
   and (@hin_cd = '' or t.hin_cd = @hin_cd);
--[grdList]
-- 集計単位ごとに金額行(tani_iで割りdp_i桁に丸める)と数量行
select g.sir_cd, max(g.sir_nm) as sir_nm, g.kbn_nm,
       round(sum(case g.mon_no when 1 then g.val end), g.dp) as kon_01,
       round(sum(case g.mon_no when 2 then g.val end), g.dp) as kon_02,
       round(sum(case g.mon_no when 3 then g.val end), g.dp) as kon_03,
       round(sum(case g.mon_no when 4 then g.val end), g.dp) as kon_04,
       round(sum(case g.mon_no when 5 then g.val end), g.dp) as kon_05,
       round(sum(case g.mon_no when 6 then g.val end), g.dp) as kon_06,
       round(sum(case g.mon_no when 7 then g.val end), g.dp) as kon_07,
       round(sum(case g.mon_no when 8 then g.val end), g.dp) as kon_08,
       round(sum(case g.mon_no when 9 then g.val end), g.dp) as kon_09,
       round(sum(case g.mon_no when 10 then g.val end), g.dp) as kon_10,
       round(sum(case g.mon_no when 11 then g.val end), g.dp) as kon_11,
       round(sum(case g.mon_no when 12 then g.val end), g.dp) as kon_12,
       round(sum(g.val), g.dp) as kon_total
  from (select k.code as sir_cd, k.name as sir_nm, w.mon_no, r.kbn, r.kbn_nm,
               case r.kbn when '1' then w.sir_gaku / @tani_i::numeric else w.suryo end as val,
               case r.kbn when '1' then @dp_i::int else 2 end as dp
          from w_v0581 w cross join sum_key(@sum_kbn, w.sir_cd, w.hin_cd) k
               cross join (values ('1', '仕入金額'), ('2', '数量')) r (kbn, kbn_nm)
         where w.s_id = @s_id
           and ((r.kbn = '1' and @chk_sir_gaku = '1') or (r.kbn = '2' and @chk_suryo = '1'))) g
 group by g.sir_cd, g.kbn, g.kbn_nm, g.dp
 order by g.sir_cd, g.kbn;
