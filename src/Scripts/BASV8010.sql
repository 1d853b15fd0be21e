--[grdList]
select hin_cd, hin_nm from hin_mst where hin_nm like '%' || @hin_nm || '%' order by hin_cd;
