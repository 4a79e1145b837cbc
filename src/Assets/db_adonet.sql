-- The app's local database (db_adonet.db): calls downloaded from the server, their closure
-- details, and the master data that the call screen picks from. Built into Assets/ at build time.

CREATE TABLE clsOfflineComplaintList (
    ID INTEGER PRIMARY KEY AUTOINCREMENT, CUSTOMERID varchar, CUSTOMERNAME varchar, MOBILENUMBER varchar,
    COMPLAINTCODE varchar, AREA varchar, COMPLAINTID varchar, DIQ_PG_DESC varchar, PRODUCTTYPENAME varchar,
    ADDRESS varchar, LATITUDE varchar, LONGITUDE varchar, HOMEPHONE varchar, ACTIVEDATE varchar,
    TYPEOFCALL varchar, ASSIGNEDDATE varchar, PROBLEM varchar, BUSINESSUNITID varchar, PG_CD varchar,
    PRODUCTTYPEID varchar, ITM_CD varchar, PD_ID varchar, SD_ID varchar, TD_ID varchar, WarrantyNo varchar,
    BillNo varchar, BillDate varchar, TechRemark varchar, Amount varchar, ProdImg BLOB, SRNoImg BLOB,
    BillImg BLOB, CallSlipImg BLOB, WarrantyImg BLOB, Flag varchar, CLOSUREID varchar, CLOSUREIDSTATUS varchar,
    SOFTCLOSUREDATE varchar, PRODUCTSRNO varchar, FAILURE_REASON varchar, QRCODE_FLAG varchar);

CREATE TABLE clsTechDetails (
    ID INTEGER PRIMARY KEY AUTOINCREMENT, COMPLAINTCODE varchar, TECHNICIANID varchar, IMEI varchar,
    PHONENO varchar, LATITUDE varchar, LONGITUDE varchar, UPDATEDATE varchar, MODE varchar);

-- Business units: FirstName is the code, LastName the name.
CREATE TABLE OfflineComplaint (FirstName varchar, LastName varchar);
INSERT INTO OfflineComplaint VALUES ('10', 'Home Appliances'), ('20', 'Lighting');

CREATE TABLE cdProdGroup (DVSN_CD varchar, DIQ_PG_CD_EBS varchar, DIQ_PG_DESC varchar);
INSERT INTO cdProdGroup VALUES
    ('10', '101', 'Mixer Grinder'), ('10', '102', 'Water Heater'),
    ('20', '201', 'LED Lamp'), ('20', '202', 'Luminaire');

CREATE TABLE csPT_Model (DVSN_CD varchar, DIQ_PG_CD varchar, DIQ_PG_DESC varchar, SEGMENT4 varchar, TYPE varchar,
    ITM_CD varchar, ITM_NM varchar, ITM_TYPE varchar, WARRANTY varchar);
INSERT INTO csPT_Model VALUES
    ('10', '101', 'Mixer Grinder', 'MG1', 'Mixer 500W', 'MX500A', 'Mixer 500W Blue', 'FG', '24'),
    ('10', '101', 'Mixer Grinder', 'MG1', 'Mixer 500W', 'MX500B', 'Mixer 500W Red', 'FG', '12'),
    ('10', '101', 'Mixer Grinder', 'MG1', 'Mixer 500W', 'MX500S', 'Mixer 500W Display Unit', 'SFG', '12'),
    ('10', '101', 'Mixer Grinder', 'MG2', 'Mixer 750W', 'MX750A', 'Mixer 750W Steel', 'FG', '24'),
    ('10', '101', 'Mixer Grinder', 'SPR', 'SPARES', 'MXJAR1', 'Mixer Jar 1L', 'FG', '12'),
    ('10', '102', 'Water Heater', 'WH1', 'Storage Heater', 'WH15L', 'Water Heater 15L', 'FG', '24'),
    ('10', '102', 'Water Heater', 'WH2', 'Instant Heater', 'WH03L', 'Water Heater 3L', 'FG', '12'),
    ('20', '201', 'LED Lamp', 'LL1', 'LED Bulb', 'LB9W', 'LED Bulb 9W', 'FG', '12'),
    ('20', '202', 'Luminaire', 'LU1', 'Batten', 'BT20W', 'LED Batten 20W', 'FG', '12');

CREATE TABLE clsVendorNo (ITM_CD varchar, VENDOR_SITE_CODE_ALT varchar);
INSERT INTO clsVendorNo VALUES
    ('MX500A', 'V101'), ('MX500A', 'V102'), ('MX500B', 'V103'), ('MX750A', 'V101'),
    ('WH15L', 'V201'), ('WH03L', 'V201'), ('LB9W', 'V301'), ('BT20W', 'V301');

-- Supplier sites, as QR codes name them.
CREATE TABLE ap_supplier_sites_all (VENDOR_SITE_ID varchar, VENDOR_SITE_CODE_ALT varchar);
INSERT INTO ap_supplier_sites_all VALUES
    ('5001', 'V101'), ('5002', 'V102'), ('5003', 'V103'), ('5004', 'V201'), ('5005', 'V301');

-- Defects: a group's own primary defects and the active '9999' ones apply to every group.
CREATE TABLE PRIMARY_DEFECT_MASTER (PRIMARY_DEFECT_ID varchar, DEFECT_NAME varchar, PG_CD varchar, STATUS varchar);
INSERT INTO PRIMARY_DEFECT_MASTER VALUES
    ('P1', 'Not Working', '101', 'A'), ('P2', 'Noise', '101', 'A'), ('P3', 'No Heating', '102', 'A'),
    ('P4', 'No Light', '201', 'A'), ('P9', 'Physical Damage', '9999', 'A'), ('P8', 'Transit Damage', '9999', 'I');

CREATE TABLE SECONDARY_DEFECT_MASTER (SECONDARY_DEFECT_ID varchar, SECONDARY_DEFECT_NAME varchar);
INSERT INTO SECONDARY_DEFECT_MASTER VALUES
    ('S1', 'Motor'), ('S2', 'Switch'), ('S3', 'Thermostat'), ('S4', 'Driver'), ('S9', 'Body');

CREATE TABLE defect_newwrkng (PRIMARY_DEFECT_ID varchar, SECONDARY_DEFECT_ID varchar, PG_CD varchar);
INSERT INTO defect_newwrkng VALUES
    ('P1', 'S1', '101'), ('P1', 'S2', '101'), ('P2', 'S1', '101'), ('P3', 'S3', '102'),
    ('P4', 'S4', '201'), ('P9', 'S9', '9999');

CREATE TABLE TERTIARY_DEFECT_MASTER (TERTIARY_DEFECT_ID varchar, TERTIARY_DEFECT_NAME varchar);
INSERT INTO TERTIARY_DEFECT_MASTER VALUES
    ('T1', 'Winding Burnt'), ('T2', 'Bearing Worn'), ('T3', 'Switch Loose'), ('T4', 'Thermostat Failed'),
    ('T5', 'Driver Burnt'), ('T9', 'Cracked Body');

-- ISSUE_ID 1: the technician must give a failure reason.
CREATE TABLE TERT_SEC_DEFECT_LINK (SECONDARY_DEFECT_ID varchar, TERTIARY_DEFECT_ID varchar, PG_CD varchar, ISSUE_ID INTEGER);
INSERT INTO TERT_SEC_DEFECT_LINK VALUES
    ('S1', 'T1', '101', 1), ('S1', 'T2', '101', 0), ('S2', 'T3', '101', 0), ('S3', 'T4', '102', 1),
    ('S4', 'T5', '201', 1), ('S9', 'T9', '9999', 0);
