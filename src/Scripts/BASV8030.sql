--[grdList]
select sir_cd, sir_nm from sir_mst where sir_nm like '%' || @sir_nm || '%' order by sir_cd;
