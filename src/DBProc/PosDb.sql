-- Database schema: the gateway settings (PosDBProc.GetInterfaceParam), the payment records
-- (SavePayment_o2o) and the interface log (SaveIntetfaceInfo).

-- One row a gateway entry; VAL1 is the till or -1 for all tills, FDBH the store or -1 for all
-- stores. VAL2 merchant, VAL3 terminal, VAL4 '1' turns the interface log on.
CREATE TABLE POS_INTERFACE (
    ID INTEGER NOT NULL,
    NAME VARCHAR(100),
    APPKEY VARCHAR(200),
    APPSECRET VARCHAR(200),
    URL VARCHAR(500),
    VAL1 VARCHAR(100),
    VAL2 VARCHAR(100),
    VAL3 VARCHAR(100),
    VAL4 VARCHAR(100),
    VAL5 VARCHAR(100),
    FDBH VARCHAR(20)
);

-- One row a recorded trade; amounts in fen.
CREATE TABLE POS_O2OPAY (
    GUID VARCHAR(32) PRIMARY KEY,
    ORDERNO VARCHAR(64),
    PAYCODE VARCHAR(20),
    PAYTYPE VARCHAR(20),
    POSID VARCHAR(20),
    RECEIPTNO VARCHAR(20),
    APPTYPE VARCHAR(20),
    BUYERCODE VARCHAR(64),
    ACTTOTALFEE INTEGER,
    TRANSACTIONID VARCHAR(64),
    COUPONFEE INTEGER,
    COUPONFEE_SHOP INTEGER,
    OUTTRADENO VARCHAR(64),
    OUTREFUNDNO VARCHAR(64),
    REFUNDID VARCHAR(64)
);

-- FLAG -1 before sending, 1 after the reply; LOGKEY joins the two rows of one call.
CREATE TABLE POS_INTERFACE_LOG (
    STOREID VARCHAR(20),
    ORDERNO VARCHAR(64),
    INTERFACEID VARCHAR(20),
    NAME VARCHAR(100),
    REQDATA TEXT,
    RESPDATA TEXT,
    VAL1 VARCHAR(100),
    VAL2 VARCHAR(100),
    FLAG INTEGER,
    LOGKEY VARCHAR(32),
    LOGTIME VARCHAR(19)
);
