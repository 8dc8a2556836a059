-- IxneNia database (MariaDB)
CREATE TABLE tblAdmin (
  userid INT AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(100) NOT NULL,
  password VARCHAR(100) NOT NULL,
  type VARCHAR(20) NOT NULL,
  region VARCHAR(100)
);

CREATE TABLE tblMailTemplate (
  Code VARCHAR(50) PRIMARY KEY,
  Subject VARCHAR(500) NOT NULL,
  Body TEXT NOT NULL
);
INSERT INTO tblMailTemplate (Code, Subject, Body) VALUES
('PASSCH', 'Password Changed', '<div>Dear #EmpanelmentName#,</div><div>&nbsp;</div><div>The password of your Caldebex Partner Connect account has been changed.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>'),
('FORPASS', 'Your New Password', '<div>Dear #EmpanelmentName#,</div><div>&nbsp;</div><div>Your new password for Caldebex Partner Connect is #Password#. Please change it after you log in.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>');

-- broker firms, and their contacts who log in with Email and Password
CREATE TABLE tblEmpanelment (
  EmplID INT AUTO_INCREMENT PRIMARY KEY,
  EmpanelmentName VARCHAR(200),
  Pan_No VARCHAR(20),
  RegAddress VARCHAR(500), RegCity VARCHAR(100), RegState VARCHAR(100), RegCountry VARCHAR(100), RegZipCode VARCHAR(20), AddrProof VARCHAR(500),
  CommAddress VARCHAR(500), CommCity VARCHAR(100), CommState VARCHAR(100), CommCountry VARCHAR(100), CommZipPostal VARCHAR(20),
  IsApproved CHAR(1) NOT NULL DEFAULT 'N',
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE tblEmpanelmentContact (
  EmplContID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT NOT NULL,
  Name VARCHAR(200), Email VARCHAR(200), Mobile VARCHAR(20), Password VARCHAR(100)
);
CREATE TABLE tblEmplContDeviceLog (
  EmplContDeviceLogID INT AUTO_INCREMENT PRIMARY KEY,
  EmplContID INT,
  DeviceToken VARCHAR(500) NOT NULL,
  MobilePlatform VARCHAR(50),
  IsActive CHAR(1) NOT NULL DEFAULT 'Y',
  LastAccessed DATETIME,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE tblEmplLogout (
  LogoutID INT AUTO_INCREMENT PRIMARY KEY,
  EmplContID INT,
  DeviceToken VARCHAR(500),
  LogoutOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE tblOTP (
  OTPID INT AUTO_INCREMENT PRIMARY KEY,
  EmplContID INT,
  Mobile VARCHAR(20),
  Pin VARCHAR(10) NOT NULL,
  ValidTill DATETIME NOT NULL,
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- bookings and enquiries (walk-ins) of each contact, as BrokerDataSync brings them from the partner API
CREATE TABLE tblBrokerBooking (
  BookingID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT, EmplContID INT,
  BookingNo VARCHAR(50), SFDCProjectID VARCHAR(50), ProjectName VARCHAR(200), Location VARCHAR(100),
  CustomerName VARCHAR(200), UnitNo VARCHAR(50), BookingDate DATE, NetBV DECIMAL(18,2),
  IsCancelled CHAR(1) NOT NULL DEFAULT 'N',
  FiscalYearID INT, Quarter VARCHAR(20)
);
CREATE TABLE tblBrokerEnquiry (
  EnquiryID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT, EmplContID INT,
  EnquiryNo VARCHAR(50), SFDCProjectID VARCHAR(50), ProjectName VARCHAR(200), Location VARCHAR(100),
  CustomerName VARCHAR(200), WalkinDate DATE, EnquiryStatus VARCHAR(50),
  FiscalYearID INT, Quarter VARCHAR(20)
);
INSERT INTO tblMailTemplate (Code, Subject, Body) VALUES
('EXCELBOOKING', 'Bookings of ##FiscalYear##', '<div>Dear ##ToName##,</div><div>&nbsp;</div><div>Please find attached your bookings of ##FiscalYear##.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>'),
('EXCELCLBOOKING', 'Cancelled Bookings of ##FiscalYear##', '<div>Dear ##ToName##,</div><div>&nbsp;</div><div>Please find attached your cancelled bookings of ##FiscalYear##.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>'),
('EXCELWALKIN', 'Walk-ins of ##FiscalYear##', '<div>Dear ##ToName##,</div><div>&nbsp;</div><div>Please find attached your walk-ins of ##FiscalYear##.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>');

-- invoices of the broker firms, brought in from outside this program; an attachment's body is a base64 PDF
CREATE TABLE tblProject (
  ProjectID VARCHAR(50) PRIMARY KEY,
  Project VARCHAR(200), Location VARCHAR(100), Region VARCHAR(100)
);
CREATE TABLE tblInvoice (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT NOT NULL, ProjectID VARCHAR(50) NOT NULL,
  InvoiceNo VARCHAR(50), InvoiceDate DATE, Amount DECIMAL(18,2), CustomerName VARCHAR(200), PoNumber VARCHAR(50),
  SFDC_PropStrengthPrimaryApplicantNameC VARCHAR(200), SFDC_cip_tower VARCHAR(50), SFDC_Wing_Block VARCHAR(50), SFDC_house_unit VARCHAR(50)
);
CREATE TABLE tblInvoiceAttachment (
  AttachmentID INT AUTO_INCREMENT PRIMARY KEY,
  InvoiceID INT NOT NULL,
  FILENAME VARCHAR(200), AttachmentBody LONGTEXT
);
INSERT INTO tblMailTemplate (Code, Subject, Body) VALUES
('EXCELINVOICE', 'Invoices of ##FiscalYear##', '<div>Dear ##ToName##,</div><div>&nbsp;</div><div>Please find attached your invoices of ##FiscalYear##.</div><div><br />Thanks &amp; Regards<br />Caldebex Partner Connect Team</div>');

-- RERA and GST documents of the broker firms
CREATE TABLE tblEmplRera (
  ReraID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT NOT NULL,
  State VARCHAR(100), Rera_no VARCHAR(100), Rera_Certi TEXT
);
CREATE TABLE tblEmplGst (
  GstID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT NOT NULL,
  State VARCHAR(100), Gst_no VARCHAR(100), Gst_Certi TEXT
);

-- push notifications, written by the admin site; each send to a device is logged
CREATE TABLE tblNotification (
  NotificationID INT AUTO_INCREMENT PRIMARY KEY,
  Title VARCHAR(200) NOT NULL, Message TEXT NOT NULL,
  ScheduledOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  IsSent CHAR(1) NOT NULL DEFAULT 'N', SentOn DATETIME
);
CREATE TABLE tblNotificationLog (
  NotificationLogID INT AUTO_INCREMENT PRIMARY KEY,
  NotificationID INT NOT NULL, EmplContDeviceLogID INT NOT NULL,
  IsSuccess CHAR(1) NOT NULL, Response TEXT,
  SentOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE tblTracker (
  TrackerID INT AUTO_INCREMENT PRIMARY KEY,
  Flag VARCHAR(20) NOT NULL,
  UserName VARCHAR(200), JsonData TEXT, Identifier VARCHAR(200), Module VARCHAR(100), Region VARCHAR(100), NotificationId VARCHAR(50),
  CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
