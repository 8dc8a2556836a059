-- IxneNia database (MariaDB)
CREATE TABLE tblAdmin (
  userid INT AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(100) NOT NULL,
  password VARCHAR(100) NOT NULL,
  type VARCHAR(20) NOT NULL,
  region VARCHAR(100)
);
